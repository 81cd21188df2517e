using System.Collections.Generic;
using System.Threading.Tasks;
using FenveZa.Connect.Extensions;
using FenveZa.Connect.Extensions.Impl;
using FenveZa.Devices;
using Moq;
using ParameterViews.Tests;

// A guided setup's Connect view (the setups' views are ConnectViewBase controls whose parameter list the view base
// makes) opened by the host on a drive of the sample device-data plug-in (174's device of the sample catalogue, with
// 017's connect device over it, as the host hands its views), with its per-device settings, and the views it asks the
// host to open.
internal sealed class SampleDriveView : ConnectViewBase, FenveZa.GuidedSetup.Shared.GuidedSetup.IConnectView, RENLEZA.Aoi.GuidedSetup.IConnectView
{
    internal readonly Dictionary<string, string> Stored = new Dictionary<string, string>();
    internal readonly List<string> Opened = new List<string>();
    internal IDevice Drive => UnderlyingDevice;

    /// <summary>The sample drive of the family and product (5.2 the SD200, 0.1 the GT8 M700, 0.10 the H300, 0.23 the
    /// F600, 2.1 the Helium S100).</summary>
    internal static async Task<SampleDriveView> Open(int family = 5, int product = 2)
    {
        var provider = await SampleDevices.Catalogue();
        return new SampleDriveView(provider.GetDevice(provider.GetClassifier(family, product)));
    }

    private SampleDriveView(IDevice drive)
    {
        var settings = new Mock<ISettingsProvider>();
        settings.Setup(s => s.ReadSetting(It.IsAny<string>(), It.IsAny<string>(), SettingContext.Device))
            .Returns((string n, string v, SettingContext c) => Stored.TryGetValue(n, out var stored) ? stored : v);
        settings.Setup(s => s.WriteSetting(It.IsAny<string>(), It.IsAny<string>(), SettingContext.Device))
            .Callback((string n, string v, SettingContext c) => Stored[n] = v).Returns(true);
        Settings = settings.Object;
        CommandManager = new Mock<IConnectCommandManager>().Object;
        UnderlyingDevice = drive;
        Device = ConnectDeviceImpl.Create(drive);
        OnOpenView += (s, e) => Opened.Add(e.ViewId);
    }
}
