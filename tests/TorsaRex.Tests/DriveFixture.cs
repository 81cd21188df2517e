using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DriveSimulator;
using FenveZa.TorsaRex.Common;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// The drive stand-in on a free loopback port (as in Comms.Tests); the comms server needs an X
    /// display for its notification window, so Xvfb is started when there is none.
    /// </summary>
    public sealed class DriveFixture : IDisposable
    {
        public DriveFixture()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                string display = ":" + (500 + Process.GetCurrentProcess().Id % 400);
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
            Drive.Start();
        }

        public Drive Drive { get; }

        /// <summary>A tool's drive access pointed at the stand-in.</summary>
        public DriveAccess Access()
        {
            var access = new DriveAccess();
            access.DefineCommsSettings(true, "127.0.0.1:" + Drive.Port, 0, 0, 0);
            access.DriveOnlineInConnect = true;
            return access;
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
