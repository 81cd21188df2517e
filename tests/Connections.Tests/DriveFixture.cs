using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DriveSimulator;
using FenveZa.Connection;
using Xunit;

namespace Connections.Tests
{
    /// <summary>
    /// The drive stand-in on a free loopback port (as in Comms.Tests). The comms server posts its
    /// notifications to a WinForms window, so on Linux an Xvfb display is started when there is none.
    /// </summary>
    public sealed class DriveFixture : IDisposable
    {
        public const int Menu = 20, Parameter = 1, Value = 1234, WritableParameter = 2;

        public DriveFixture()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                string display = ":" + (90 + (Process.GetCurrentProcess().Id + 200) % 400);
                string script = "Xvfb " + display + " -nolisten tcp 2>/dev/null & x=$!; while kill -0 " + Process.GetCurrentProcess().Id + " 2>/dev/null; do sleep 1; done; kill $x";
                Process.Start(new ProcessStartInfo("sh", "-c '" + script + "'") { UseShellExecute = false });
                Environment.SetEnvironmentVariable("DISPLAY", display);
                for (int i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display.Substring(1)); i++)
                {
                    Thread.Sleep(100);
                }
            }

            Comms.Tests.SlowLink.Timeouts();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Drive = new Drive(port, "1234567890", "Drive stand-in");
            Drive.Set(Menu, Parameter, Value);
            Drive.Set(Menu, WritableParameter, 0);
            Drive.Start();
            Address = CommsAddress.CreateIPAddress("127.0.0.1", 0, Drive.Port);
        }

        public Drive Drive { get; }

        public CommsAddress Address { get; }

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
