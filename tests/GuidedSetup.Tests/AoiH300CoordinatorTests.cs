using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Moq;
using Ninject;
using Ninject.Extensions.Factory;
using RENLEZA.Aoi.Coordinators.H300;
using RENLEZA.Aoi.Coordinators.HandOffAuto.H300;
using RENLEZA.Aoi.Coordinators.PumpingMode.H300;
using RENLEZA.Aoi.Enums.H300;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.Ninject.Modules;
using RENLEZA.Aoi.Ninject.Modules.H300;
using Xunit;

// The H300 AOI setup's coordinators as its kernel joins them, over a drive's cached parameters by name.
public class AoiH300CoordinatorTests
{
    private readonly ParameterList _drive = new ParameterList();
    private readonly Mock<IConnectDevice> _device = new Mock<IConnectDevice>();
    private readonly Mock<ISettingsProvider> _settings = new Mock<ISettingsProvider>();
    private readonly IKernel _kernel;

    public AoiH300CoordinatorTests()
    {
        var view = new Mock<IConnectView> { DefaultValue = DefaultValue.Mock };
        view.Setup(v => v.Device).Returns(_device.Object);
        view.Setup(v => v.Settings).Returns(_settings.Object);
        view.Setup(v => v.Parameters).Returns(_drive);
        _device.Setup(d => d.Mode).Returns(new Mode("Open loop", 1));
        _kernel = new StandardKernel(new FuncModule(), new ConnectModules(view.Object), new CommonModules(), new H300Modules(Implementation.H300));
    }

    private IParameter Add(string name, decimal value = 0)
    {
        var parameter = new Parameter(1, _drive.Count + 1, new PValue(value)) { Name = name, Default = new PValue(0), MnemonicCaptionList = Enumerable.Empty<IEnum>() };
        _drive.Add(parameter);
        return parameter;
    }

    private static readonly string[] Reference = { "ReferenceSelector", "AnalogueInput1Mode", "Pid1FbkSource", "Pid1Destination", "AccelRate1", "DecelRate1", "NetworkProtocol", "Pid1Enable", "Pid1OutputLowerLimit" };

    private decimal[] Values(params string[] names) => names.Select(n => _drive.Parameter(n).GetValue().AsDecimal).ToArray();

    [Fact]
    public void AutoReferenceChoice_WritesTheReferenceParameters_AndIsStoredForTheDevice()
    {
        foreach (var name in Reference)
            Add(name, 9);
        var handOffAuto = _kernel.Get<IHandOffAutoSetupCoordinator>();
        var bacNet = _kernel.Get<IBacNetSetupCoordinator>();

        Assert.False(bacNet.BacNetSetupApplicable);

        // Closed-loop PID: input 1 in mode 4 feeds PID 1 (7.001), which drives the reference (1.021).
        handOffAuto.SelectedAutoReference = AutoModeReferenceType.ClosedLoopPID;
        Assert.Equal(new[] { 3m, 4m, 7.001m, 1.021m, 1m, 1m, 0m, 1m, 0m }, Values(Reference));

        // Back to analog: selector 0, input 1 in mode 6, PID off and unlinked, 20 s ramps.
        handOffAuto.SelectedAutoReference = AutoModeReferenceType.AnalogReference;
        Assert.Equal(new[] { 0m, 6m, 0m, 0m, 20m, 20m, 0m, 0m, 0m }, Values(Reference));

        handOffAuto.SelectedAutoReference = AutoModeReferenceType.BACnet;
        Assert.Equal(new[] { 3m, 1m, 0m }, Values("ReferenceSelector", "NetworkProtocol", "Pid1Enable"));
        Assert.True(bacNet.BacNetSetupApplicable);
        _settings.Verify(s => s.WriteSetting("6E6A308A-1E82-4321-8991-95FAF0DDF0E7", "3", SettingContext.Device));
    }

    [Fact]
    public void MotorControlChoice_SetsTheDriveModeThroughTheDriveModeService()
    {
        IMode openLoop = new Mode("Open loop", 1), rfcS = new Mode("RFC-S", 3), current = rfcS;
        _device.Setup(d => d.UnderlyingDevice.Modes).Returns(new[] { openLoop, new Mode("RFC-A", 2), rfcS });
        _device.Setup(d => d.Mode).Returns(() => current);
        _device.Setup(d => d.SetMode(It.IsAny<IEnum>(), It.IsAny<IEnum>(), DefaultScope.SaveFixedParameters))
            .Callback<IEnum, IEnum, DefaultScope>((mode, region, scope) => current = (IMode)mode).Returns(true);

        // Nothing stored: an HVAC pump on an open-loop induction motor, so the drive leaves RFC-S for open loop.
        var pumpingMode = _kernel.Get<IPumpingModeCoordinator>();
        Assert.Same(openLoop, current);
        Assert.True(pumpingMode.PumpControlTypeDataModels.Single(m => m.SelectionControlType == PumpControlType.Hvac).IsChecked);

        pumpingMode.MotorControlTypeDataModels.Single(m => m.SelectionControlType == MotorControlType.PermanentMagnetSensorless).CommandChecked.Execute(null);
        Assert.Same(rfcS, current);
        _settings.Verify(s => s.WriteSetting("09627CDF-608D-479E-855F-225E5AB32047", "1", SettingContext.Device));
        _device.Verify(d => d.SetMode(It.IsAny<IEnum>(), It.IsAny<IEnum>(), It.IsAny<DefaultScope>()), Times.Exactly(2));
    }

    [Fact]
    public void DecliningBacNetUserParameters_ReturnsThemToTheirDefaults()
    {
        var user1 = Add("UserParameter1", 5);
        var bacNet = _kernel.Get<IBacNetSetupCoordinator>();

        bacNet.BacNetUserParameterSetupRequired = 1;
        Assert.True(bacNet.BacNetUserParameterSetupApplicable);
        Assert.Equal(5m, user1.GetValue().AsDecimal);

        bacNet.BacNetUserParameterSetupRequired = 0;
        Assert.False(bacNet.BacNetUserParameterSetupApplicable);
        Assert.Equal(0m, user1.GetValue().AsDecimal);
        _settings.Verify(s => s.WriteSetting("E150F807-1FD9-481D-B01A-23A533FB3469", "0", SettingContext.Device));
    }
}
