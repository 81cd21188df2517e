using System;
using System.Net;
using System.Net.Sockets;
using DriveSimulator;
using FenveZa.Connection;
using Xunit;

namespace Comms.Tests
{
    /// <summary>
    /// The drive stand-in on a free loopback port, and the address of it (the port is the setting
    /// COMMS_TESTS_DRIVE_PORT when given, the loopback address COMMS_TESTS_DRIVE_HOST), with an X display for the
    /// comms server's notification window.
    /// Linked into the other test projects that talk to the stand-in.
    /// </summary>
    public sealed class DriveFixture : IDisposable
    {
        public const int Menu = 20, Parameter = 1, Value = 1234, WritableParameter = 2;

        public DriveFixture()
        {
            XDisplay.Ensure();
            SlowLink.Timeouts();
            string setting = Environment.GetEnvironmentVariable("COMMS_TESTS_DRIVE_PORT");
            string host = Environment.GetEnvironmentVariable("COMMS_TESTS_DRIVE_HOST") ?? "127.0.0.1";
            Drive = new Drive(string.IsNullOrEmpty(setting) ? FreePort() : int.Parse(setting), "1234567890", "Drive stand-in", IPAddress.Parse(host));
            Drive.Set(Menu, Parameter, Value);
            Drive.Set(Menu, WritableParameter, 0);
            Drive.Start();
            Address = CommsAddress.CreateIPAddress(host, 0, Drive.Port);
        }

        public Drive Drive { get; }

        public CommsAddress Address { get; }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Drive.Dispose();
        }
    }

    [CollectionDefinition("Drive")]
    public sealed class DriveCollection : ICollectionFixture<DriveFixture>
    {
    }
}
