using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Autotune.Tests;
using FenveZa.Connect.Extensions;
using FenveZa.Connect.Extensions.Impl;
using FenveZa.Devices;
using FenveZa.Services.Database.MarvinDeviceData;
using FenveZa.Services.Devices;
using Moq;
using Xunit;

// A guided setup's Connect view (the setups' views are ConnectViewBase controls whose parameter list the view base
// makes) opened by the host on a project drive of the sample device data: the program's composition from the host's
// output folder, its device catalogue built as its start task builds it (the host's data\DeviceSupport), the drive made
// by its device manager (046, over 043's database) as a project makes one, with 017's connect device and command
// manager over it, as 017's view provider hands its views. With its per-device settings, and the views it asks the
// host to open.
internal sealed class SampleDriveView : ConnectViewBase, FenveZa.GuidedSetup.Shared.GuidedSetup.IConnectView, RENLEZA.Aoi.GuidedSetup.IConnectView
{
    internal readonly Dictionary<string, string> Stored = new Dictionary<string, string>();
    internal readonly List<string> Opened = new List<string>();
    internal IDrive Drive => (IDrive)UnderlyingDevice;

    /// <summary>The sample drive of the family and product (5.2 the SD200, 0.1 the GT8 M700, 0.10 the H300, 0.23 the
    /// F600, 2.1 the Helium S100).</summary>
    internal static async Task<SampleDriveView> Open(int family = 5, int product = 2)
    {
        // The host's start traces as it composes (005's Bootstrapper): a trace that records nothing.
        FenveZa.Setup.Telemetry.TelemetryProvider.Init(new Mock<FenveZa.Setup.Telemetry.ITelemetryTraceManager> { DefaultValue = DefaultValue.Mock }.Object);
        var program = HostComposition.Start();
        Assert.True(await MarvinDeviceDatabase.BuildDeviceSupportProvider());
        var devices = program.GetExportedValue<IDeviceManager>();
        string folder = Path.Combine(Path.GetTempPath(), "GuidedSetup.Tests", Guid.NewGuid().ToString("N"));
        return new SampleDriveView(devices.CreateDrive(devices.GetSupportedDevice(product, family), "Drive", folder));
    }

    private SampleDriveView(IDrive drive)
    {
        var settings = new Mock<ISettingsProvider>();
        settings.Setup(s => s.ReadSetting(It.IsAny<string>(), It.IsAny<string>(), SettingContext.Device))
            .Returns((string n, string v, SettingContext c) => Stored.TryGetValue(n, out var stored) ? stored : v);
        // A flag is stored as its text and read back as 017's provider converts it.
        settings.Setup(s => s.ReadSetting(It.IsAny<string>(), It.IsAny<bool>(), SettingContext.Device))
            .Returns((string n, bool v, SettingContext c) => Stored.TryGetValue(n, out var stored) ? Convert.ToBoolean(stored) : v);
        settings.Setup(s => s.WriteSetting(It.IsAny<string>(), It.IsAny<string>(), SettingContext.Device))
            .Callback((string n, string v, SettingContext c) => Stored[n] = v).Returns(true);
        Settings = settings.Object;
        CommandManager = (IConnectCommandManager)Activator.CreateInstance(typeof(ConnectDeviceImpl).Assembly.GetType("FenveZa.Connect.Extensions.Impl.ConnectCommandManager", true), true);
        UnderlyingDevice = drive;
        Device = ConnectDeviceImpl.Create(drive);
        OnOpenView += (s, e) => Opened.Add(e.ViewId);
    }
}
