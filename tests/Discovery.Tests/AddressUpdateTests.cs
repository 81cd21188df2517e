using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using DriveSimulator;
using FenveZa.Comms.Helpers;
using FenveZa.Connection;
using Xunit;

namespace Discovery.Tests
{
    /// <summary>
    /// The drive stand-in on 127.0.0.1 at the default Ethernet port (015's address updater addresses a
    /// drive by its IP alone). The comms server posts to a WinForms window, so on Linux an Xvfb display
    /// is started when there is none (as tests/Comms.Tests does).
    /// </summary>
    public sealed class DefaultPortDriveFixture : IDisposable
    {
        public DefaultPortDriveFixture()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                string display = ":" + (90 + Process.GetCurrentProcess().Id % 400);
                string script = "Xvfb " + display + " -nolisten tcp 2>/dev/null & x=$!; while kill -0 " + Process.GetCurrentProcess().Id + " 2>/dev/null; do sleep 1; done; kill $x";
                Process.Start(new ProcessStartInfo("sh", "-c '" + script + "'") { UseShellExecute = false });
                Environment.SetEnvironmentVariable("DISPLAY", display);
                for (int i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display.Substring(1)); i++)
                {
                    Thread.Sleep(100);
                }
            }
            Drive = new Drive(CommsAddress.DefaultTcpPort, "1234567890", "Drive stand-in");
            Drive.Start();
        }

        public Drive Drive { get; }

        public void Dispose() => Drive.Dispose();
    }

    public class AddressUpdateTests : IClassFixture<DefaultPortDriveFixture>
    {
        private readonly DefaultPortDriveFixture _fixture;

        public AddressUpdateTests(DefaultPortDriveFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void AddressChangeRunsAsFarAsTheStandInAllows()
        {
            var updater = new EthernetAddressUpdater();
            var statuses = new List<AddressUpdateStatus>();
            AddressUpdateCompletedEventArgs completed = null;
            var done = new ManualResetEventSlim();
            updater.StatusChanged += (s, e) => statuses.Add(e.Status);
            updater.Completed += (s, e) => { completed = e; done.Set(); };

            // The comms server stand-in cannot set a node's address, so the request fails and no
            // wait or ping follows.
            Assert.True(updater.UpdateAddress(AddressUpdateOptions.UpdateAndCheck, null, PhysicalAddress.Parse("00-0D-1E-00-00-01"),
                false, IPAddress.Loopback, IPAddress.Parse("255.0.0.0"), IPAddress.Loopback));
            Assert.True(done.Wait(10000));
            Assert.Equal(AddressUpdateResult.RequestFailed, completed.Result);
            Assert.Equal(new[] { AddressUpdateStatus.Updating, AddressUpdateStatus.Idle }, statuses.ToArray());

            // The drive at the address answers the identify the ECMP ping sends.
            Assert.True(updater.CtCommsPing(IPAddress.Loopback, 5000));

            // The NV save is only for product types 0, 1 and 3; the stand-in reports 4, so nothing is written.
            Assert.False(updater.DoNVSave(IPAddress.Loopback));
            Assert.False(_fixture.Drive.TryGet(0, 0, out _));
        }
    }
}
