using System.Collections.Generic;
using System.Threading.Tasks;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using Moq;
using ParameterViews.Tests;

// A guided setup's Connect view (the setups' views are ConnectViewBase controls whose parameter list the view base
// makes) opened by the host on the sample SD200 (from the sample device-data plug-in), online, with its per-device
// settings, and the views it asks the host to open.
internal sealed class SampleDriveView : ConnectViewBase, FenveZa.GuidedSetup.Shared.GuidedSetup.IConnectView, RENLEZA.Aoi.GuidedSetup.IConnectView
{
    internal readonly Dictionary<string, string> Stored = new Dictionary<string, string>();
    internal readonly List<string> Opened = new List<string>();
    internal IDevice Drive => UnderlyingDevice;

    internal static async Task<SampleDriveView> Open()
    {
        var provider = await SampleDevices.Catalogue();
        return new SampleDriveView(provider.GetDevice(provider.GetClassifier(5, 2)));
    }

    private SampleDriveView(IDevice drive)
    {
        var device = new Mock<IConnectDevice> { DefaultValue = DefaultValue.Mock };
        device.Setup(d => d.UnderlyingDevice).Returns(drive);
        device.Setup(d => d.Classifier).Returns(drive.Classifier);
        device.Setup(d => d.Mode).Returns(() => drive.Mode);
        device.Setup(d => d.IsOnline).Returns(true);
        var settings = new Mock<ISettingsProvider>();
        settings.Setup(s => s.ReadSetting(It.IsAny<string>(), It.IsAny<string>(), SettingContext.Device))
            .Returns((string n, string v, SettingContext c) => Stored.TryGetValue(n, out var stored) ? stored : v);
        settings.Setup(s => s.WriteSetting(It.IsAny<string>(), It.IsAny<string>(), SettingContext.Device))
            .Callback((string n, string v, SettingContext c) => Stored[n] = v).Returns(true);
        Settings = settings.Object;
        CommandManager = new Mock<IConnectCommandManager>().Object;
        UnderlyingDevice = drive;
        Device = device.Object;
        OnOpenView += (s, e) => Opened.Add(e.ViewId);
    }
}
