using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DriveSimulator;
using FenveZa.Connection;
using Xunit;

namespace Comms.Tests
{
    /// <summary>
    /// The drive stand-in on a free loopback port, and the address of it (the port is the setting
    /// COMMS_TESTS_DRIVE_PORT when given). The comms server posts its notifications to a WinForms
    /// window, so on Linux an Xvfb display is started when there is none.
    /// </summary>
    public sealed class DriveFixture : IDisposable
    {
        public const int Menu = 20, Parameter = 1, Value = 1234, WritableParameter = 2;

        public DriveFixture()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                // Xvfb is stopped by a watcher once this process has ended (not before: the comms
                // window's connection must not lose its display while the process runs).
                string display = ":" + (90 + Process.GetCurrentProcess().Id % 400);
                string script = "Xvfb " + display + " -nolisten tcp 2>/dev/null & x=$!; while kill -0 " + Process.GetCurrentProcess().Id + " 2>/dev/null; do sleep 1; done; kill $x";
                Process.Start(new ProcessStartInfo("sh", "-c '" + script + "'") { UseShellExecute = false });
                Environment.SetEnvironmentVariable("DISPLAY", display);
                for (int i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display.Substring(1)); i++)
                {
                    Thread.Sleep(100);
                }
            }

            Comms.Tests.SlowLink.Timeouts();
            string setting = Environment.GetEnvironmentVariable("COMMS_TESTS_DRIVE_PORT");
            Drive = new Drive(string.IsNullOrEmpty(setting) ? FreePort() : int.Parse(setting), "1234567890", "Drive stand-in");
            Drive.Set(Menu, Parameter, Value);
            Drive.Set(Menu, WritableParameter, 0);
            Drive.Start();
            Address = CommsAddress.CreateIPAddress("127.0.0.1", 0, Drive.Port);
        }

        public Drive Drive { get; }

        public CommsAddress Address { get; }

        private static int FreePort()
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
