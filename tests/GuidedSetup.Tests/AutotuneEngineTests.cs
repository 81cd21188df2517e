using System;
using System.Linq;
using System.Reflection;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.Runners;
using FenveZa.SDK.Extensions.Controls.Autotune.Types;
using FenveZa.Slots;
using Moq;
using Xunit;

// 040's autotune engine against a drive as the Connect view host hands it in (its monitored and cached parameters by
// name, its mode and online state). The steps, question flow and process join these pieces through WPF's
// PropertyChangedEventManager.AddHandler, which Mono's WindowsBase lacks, so the pieces are driven here as the steps
// drive them.
public class AutotuneEngineTests
{
    private readonly ParameterList _drive = new ParameterList();
    private readonly Mock<IConnectDevice> _device = new Mock<IConnectDevice>();
    private readonly IConnectViewHost3 _host;

    public AutotuneEngineTests()
    {
        var monitored = new Mock<IDeviceParameterAccessor>();
        monitored.Setup(m => m.Parameter(It.IsAny<string>())).Returns<string>(_drive.Parameter);
        var host = new Mock<IConnectViewHost3>();
        host.Setup(h => h.MonitoredParameters).Returns(monitored.Object);
        host.Setup(h => h.CachedParameters).Returns(_drive);
        host.Setup(h => h.Device).Returns(_device.Object);
        _host = host.Object;
        _device.Setup(d => d.Mode).Returns(new Mode("RFC-S", 3));
        _device.Setup(d => d.IsOnline).Returns(true);
    }

    private void Set(params (string name, decimal value)[] values)
    {
        foreach (var (name, value) in values)
            (_drive.Parameter(name) ?? Add(name)).SetValue(value);
    }

    private IParameter Add(string name)
    {
        var parameter = new Parameter(1, _drive.Count + 1, new PValue(0)) { Name = name, Default = new PValue(0), MnemonicCaptionList = Enumerable.Empty<IEnum>() };
        _drive.Add(parameter);
        return parameter;
    }

    private decimal Value(string name) => _drive.Parameter(name).GetValue().AsDecimal;

    [Fact]
    public void Preconditions_RefuseATrippedActiveOrWrongModeDrive_AndPassAReadyOne()
    {
        Set(("DriveStatus", 2), ("DriveHealthy", 1), ("DriveActive", 0), ("ZeroSpeed", 1), ("UnderVoltageActive", 0), ("Motor2Active", 0), ("AutoTune", 2));
        var conditions = new ICondition[] { new TripErrorCondition(), new OnlineCondition(), new DriveHealthyCondition(), new DriveActivityCondition(), new DriveModeCondition(),
            new VoltageCondition(), new ZeroSpeedCondition(), new MotorMapTwoActiveCondition(), new AutotuneParameterSettingCondition() };
        string[] Triggered()
        {
            foreach (var c in conditions) c.Activate();
            return conditions.Where(c => c.IsTriggered && c.Message != "").Select(c => c.GetType().Name).ToArray();
        }
        foreach (var c in conditions) c.Initialise(_host);

        Assert.Empty(Triggered());
        // The setting condition leaves a pending autotune at its disabling (default) value.
        Assert.Equal(0, Value("AutoTune"));

        Set(("DriveStatus", 9), ("DriveHealthy", 0), ("DriveActive", 1), ("ZeroSpeed", 0));
        _device.Setup(d => d.Mode).Returns(new Mode("Regen", 4));
        _device.Setup(d => d.IsOnline).Returns(false);
        Assert.Equal(new[] { "TripErrorCondition", "OnlineCondition", "DriveHealthyCondition", "DriveActivityCondition", "DriveModeCondition", "ZeroSpeedCondition" }, Triggered());
    }

    [Fact]
    public void AutotuneParameterSetting_DriveWithoutAutotuneParameter_IsRefused()
    {
        var condition = new AutotuneParameterSettingCondition();
        condition.Initialise(_host);
        condition.Activate();
        Assert.True(condition.IsTriggered);
        Assert.NotEmpty(condition.Message);
    }

    [Fact]
    public void TypeFactory_OffersTheTunesTheDriveModeAllows()
    {
        var factory = new AutotuneTypeFactory(_host);
        Assert.IsType<RotatingAutotuneType>(factory.GetType<RotatingAutotuneType>());
        // Basic tuning is for open loop and RFC-A; in RFC-S the factory hands back the unknown (never valid) type.
        Assert.False(factory.GetType<BasicAutotuneType>().IsValid());
        _device.Setup(d => d.Mode).Returns(new Mode("Open loop", 1));
        Assert.True(factory.GetType<BasicAutotuneType>().IsValid());
        Assert.IsType<UnknownAutotuneType>(factory.GetType<RotatingAutotuneType>());
    }

    // The tuning step starts the run (the drive is enabled through the control word) and the drive's end of it
    // (AutoTune back to 0) finishes it: the finished event goes out and the control word settings are put back.
    private void Run(string controlWordEnable, string controlWord)
    {
        Set((controlWordEnable, 0), (controlWord, 0x40), ("ReferenceSelector", 4), ("HandOffAutoOperatingMode", 1), ("AutoTune", 0));
        var type = new RotatingAutotuneType(_host) { Direction = Direction.Reverse };
        var configuration = new Mock<IConfiguration>();
        configuration.Setup(c => c.Type).Returns(type);
        var runnerType = typeof(AutotuneRunner).Assembly.GetType("FenveZa.SDK.Extensions.Controls.Autotune.Runners.UnidriveRunner");
        var runner = (AutotuneRunner)Activator.CreateInstance(runnerType, _host, configuration.Object);
        void Call(string method) => runnerType.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(runner, null);
        var finished = 0;
        runner.AutotuneFinished += (s, e) => finished++;

        Call("Initialize");
        Call("StartAutotune");
        Assert.Equal(0xC9, Value(controlWord));
        Assert.Equal(2, Value(controlWordEnable));

        Call("FinishAutotune");
        Assert.Equal(1, finished);
        Assert.Equal(0x40, Value(controlWord));
        Assert.Equal(0, Value(controlWordEnable));
    }

    [Fact]
    public void Runner_EnablesReverseRunThroughControlWordOverride_AndRestoresItWhenFinished() => Run("ControlOverrideEnable", "ControlWordOverride");

    [Fact]
    public void Runner_DriveWithoutOverride_UsesControlWordAndItsEnable() => Run("ControlWordEnable", "ControlWord");

    // The safety step's control word condition on a drive with an EtherCAT option in slot 4: its hint asks to disable
    // EtherCAT, and once the option's drive control is disabled the tune may go ahead.
    [Fact]
    public void ControlWordEnable_BlocksTheTuneOnlyWhileEtherCatControlsTheDrive()
    {
        const int etherCat = 65967;
        Set(("ControlWordEnable", 1));
        var disableDriveControl = Add("DisableDriveControl");
        var option = new Mock<IDevice>();
        option.Setup(d => d.Classifier).Returns(new Classifier(Products.GetDeviceType(etherCat), Products.GetFamily(etherCat), Products.GetProduct(etherCat), 1));
        option.Setup(d => d.SlotNumber).Returns(4);
        var menu = new Mock<IMenu>();
        menu.Setup(m => m.Type).Returns(MenuSubType.Control);
        menu.Setup(m => m.SlotNumber).Returns(4);
        menu.Setup(m => m.Parameter("DisableDriveControl")).Returns(disableDriveControl);
        var drive = new Mock<IDevice>();
        drive.Setup(d => d.Slots).Returns(new[] { Mock.Of<ISlot>(s => s.Device == option.Object) });
        drive.Setup(d => d.Menus).Returns(new[] { menu.Object });
        _device.Setup(d => d.UnderlyingDevice).Returns(drive.Object);
        var condition = new ControlWordEnableCondition();
        condition.Initialise(_host);

        condition.Activate();
        Assert.True(condition.IsTriggered);
        disableDriveControl.SetValue(1);
        condition.Activate();
        Assert.False(condition.IsTriggered);
    }
}
