using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using FenveZa.DatabaseServices;

namespace DatabaseClient.Tests
{
    /// <summary>The database service (030) over a folder of device files, hosted on 127.0.0.1 at a free port, and a channel to it.</summary>
    internal static class LocalDatabase
    {
        internal static IDatabase Open(string directory, out ServiceHost host)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = "http://127.0.0.1:" + port + "/Database";
            host = new ServiceHost(new Database(directory));
            host.AddServiceEndpoint(typeof(IDatabase), new BasicHttpBinding(), address);
            host.Open();
            return new ChannelFactory<IDatabase>(new BasicHttpBinding(), address).CreateChannel();
        }
    }
}
