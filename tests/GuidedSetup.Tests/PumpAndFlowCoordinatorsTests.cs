/*
 * Runs the pump and flow guided setup through a kernel built from PumpAndFlowModules, over a
 * helper drive holding the named parameters. The helper's view object is also given to the
 * modules. The pump control type decides which pages apply. Coordinators write drive parameters
 * when their questions are answered, restore defaults when an answer goes back to no, and raise
 * property changes when a choice made elsewhere alters what they show. Settings and project
 * initializers run on demand here, as the setup's start would run them.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;
using FenveZa.GuidedSetup.PumpAndFlow.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.PumpAndFlow.Ninject;
using FenveZa.GuidedSetup.PumpAndFlow.Settings;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using Ninject;
using Xunit;

// The pump and flow setup as its Bootstrapper composes it, over a firmware 37.02 drive with the parameters it writes.
public class PumpAndFlowCoordinatorsTests
{
    /// <summary>
    /// Each parameter a test reads or writes has to be listed here.
    /// </summary>
    private readonly HvacSolarPumpDrive _drive = new HvacSolarPumpDrive("CmdqHandOffAutoInputMode", "CmdqControlWordWatchdogTime", "CmdqKeypadPowerupInAuto",
        "Pid1Enable", "Pid1RefInvert", "Pid1FbkInvert", "Pid1DifferentialGain", "CmdqNumberOfPumps", "CmdqSleepDetectSpeedThreshold",
        "CmdqAssistSleepDetectSpeedThreshold", "CmdqLevelSwitchMode", "CmdqDryWellLowLoadMode", "CmdqPidUnitSelect", "CmdqFlowMeterAnalogMinScaling",
        "CmdqFlowMeterAnalogMaxScaling");
    private readonly IKernel _kernel;

    public PumpAndFlowCoordinatorsTests() => _kernel = _drive.Kernel(new PumpAndFlowModules(_drive.View.Object));

    [Fact]
    public void PumpControlType_AddsItsPage_AndLeadLagPumpsGetPidSwitchedOnAtStart()
    {
        var configuration = _kernel.Get<IPumpConfiguration>();
        // Lists only the applicable pages, sorted by Index and named by identifier, reading them
        // again on every call so each change is seen.
        string[] Pages() => _kernel.GetAll<IPageDescriptor>().Where(p => p.IsPageApplicable()).OrderBy(p => p.Index).Select(p => p.Identifier).ToArray();

        configuration.CurrentPumpControlType = PumpControlType.SinglePump;
        // A single pump adds no control page, which leaves eleven pages.
        Assert.Equal(new[] { "OptionModule", "HandOffAuto", "Pid", "PidThresholds", "StartStop", "VolumeAndFlow", "NoFlow", "DryWell", "FlowCompensation",
            "PumpClean", "Summary" }, Pages());
        configuration.CurrentPumpControlType = PumpControlType.MultiLeader;
        // The control type's own page lands at position 10, just before Summary.
        Assert.Equal("MultiLeader", Pages()[10]);

        // The setup's start runs the applicable settings initializers: PID on for lead/lag, no watchdog time when not asked for.
        configuration.CurrentPumpControlType = PumpControlType.Cascade;
        Assert.Equal("Cascade", Pages()[10]);
        foreach (var initializer in _kernel.GetAll<ISettingsInitializer>().Where(i => i.IsApplicable))
            initializer.Apply();
        // PID enable is 1 and the watchdog time is 0.
        Assert.Equal(new[] { 1m, 0m }, _drive.Values("Pid1Enable", "CmdqControlWordWatchdogTime"));
    }

    [Fact]
    public void HandOffAutoInputMode_SetsTheWatchdogAndPowerUpInAuto()
    {
        var handOffAuto = _kernel.Get<IHandOffAutoSetupCoordinator>();
        var mode = _drive.Parameters.Parameter("CmdqHandOffAutoInputMode");

        handOffAuto.IsControlWordWatchdogRequired = 1;
        handOffAuto.IsPowerUpInAutoRequired = 1;
        // Asking for the watchdog and for power-up in auto writes a watchdog time of 2 and
        // power-up in auto 1.
        Assert.Equal(new[] { 2m, 1m }, _drive.Values("CmdqControlWordWatchdogTime", "CmdqKeypadPowerupInAuto"));

        // Remote control (3) keeps the required watchdog but not power-up in auto; keypad (1) has no watchdog.
        mode.Value = 3;
        Assert.Equal(new[] { 2m, 0m }, _drive.Values("CmdqControlWordWatchdogTime", "CmdqKeypadPowerupInAuto"));
        // In remote mode the remote interface and terminal I/O steps apply, and the keypad step
        // does not.
        Assert.True(handOffAuto.RemoteControlInterfacesSetupApplicable && handOffAuto.TerminalIoSetupApplicable && !handOffAuto.KeypadSetupApplicable);
        mode.Value = 1;
        // Keypad mode clears the watchdog time to 0 and hides the watchdog step.
        Assert.Equal(0m, _drive.Value("CmdqControlWordWatchdogTime"));
        Assert.True(handOffAuto.KeypadSetupApplicable && !handOffAuto.WatchdogControlSetupApplicable);
        // After the switch, a settings entry under this fixed key holds "0".
        Assert.Equal("0", _drive.Settings["BADF0B6E-BFC8-4016-AED3-440E8935CC32"]);
    }

    [Fact]
    public void PidChoices_WriteTheInverts_AndDroppedDifferentialGainGoesBackToDefault()
    {
        var pid = _kernel.Get<IPidSetupCoordinator>();

        pid.PidErrorResponseInverted = 1;
        // Both inverts follow the answer on the error response.
        Assert.Equal(new[] { 1m, 1m }, _drive.Values("Pid1RefInvert", "Pid1FbkInvert"));
        pid.PidErrorResponseInverted = 0;
        pid.IsDifferentialGainRequired = 1;
        pid.IsDifferentialGainRequired = 0;
        // Turning the inversion off clears both inverts, and dropping differential gain puts it
        // back to 9.
        Assert.Equal(new[] { 0m, 0m, 9m }, _drive.Values("Pid1RefInvert", "Pid1FbkInvert", "Pid1DifferentialGain"));
        Assert.False(pid.DiffGainSetupApplicable);
    }

    [Fact]
    public void SoftStartersInACascade_AreThePumpsBesidesTheLeader_ZeroPumpsMeaningTheMost()
    {
        var cascade = _kernel.Get<ICascadeSetupCoordinator>();
        var pumps = _drive.Parameters.Parameter("CmdqNumberOfPumps");

        // With the drive's starting pump count, four soft starters are shown.
        Assert.Equal(4, cascade.NumberOfSoftStartersInThisSystem);
        cascade.NumberOfSoftStartersInThisSystem = 2;
        // Two soft starters plus the leader make three pumps.
        Assert.Equal(3m, _drive.Value("CmdqNumberOfPumps"));
        pumps.Value = 0;
        // A pump count of 0 reads as the most, four soft starters, and reading it leaves the
        // parameter at 0.
        Assert.Equal(4, cascade.NumberOfSoftStartersInThisSystem);
        Assert.Equal(0m, _drive.Value("CmdqNumberOfPumps"));
    }

    [Fact]
    public void StartStopAndDryWellChoices_WriteTheirParameters()
    {
        var startStop = _kernel.Get<IStartStopSetupCoordinator>();
        var dryWell = _kernel.Get<IDryWellSetupCoordinator>();
        // The leader's threshold is set to 7 so that the assist threshold can copy it.
        _drive.Parameters.Parameter("CmdqSleepDetectSpeedThreshold").Value = 7;

        // The assist pumps sleep at the leader's threshold, or never once the question is answered no.
        startStop.IsAssistSleepThresholdRequired = 1;
        Assert.Equal(7m, _drive.Value("CmdqAssistSleepDetectSpeedThreshold"));
        startStop.IsAssistSleepThresholdRequired = 0;
        Assert.Equal(0m, _drive.Value("CmdqAssistSleepDetectSpeedThreshold"));
        startStop.AreLevelSwitchesRequired = 1;
        startStop.AreLevelSwitchesRequired = 0;
        // Dropping level switches sets the level switch mode to 0.
        Assert.Equal(0m, _drive.Value("CmdqLevelSwitchMode"));

        dryWell.IsDryWellDetectionRequired = 1;
        // Dry well detection writes a low load mode of 1; a no clears it and hides the
        // configuration step.
        Assert.Equal(1m, _drive.Value("CmdqDryWellLowLoadMode"));
        dryWell.IsDryWellDetectionRequired = 0;
        Assert.Equal(0m, _drive.Value("CmdqDryWellLowLoadMode"));
        Assert.False(dryWell.DryWellConfigurationApplicable);
    }

    [Fact]
    public void AnalogFlowMeterMinMax_TakeTheFlowScalingUnitChosenAfterTheyWereShown()
    {
        var scaling = _kernel.Get<IVolumeAndFlowScalingSetting>();
        var volumeAndFlow = _kernel.Get<IVolumeAndFlowSetupCoordinator>();
        var raised = new List<string>();
        volumeAndFlow.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
        // The symbol shown before the change, kept to prove that the new selection really changes
        // it.
        var shown = volumeAndFlow.VolumeScalingAnalogMinMaxModels.First().UnitSymbol;

        scaling.FlowScalingUnitSelected = scaling.FlowScalingUnits.Last();
        Assert.NotEqual(shown, scaling.FlowScalingUnitSelectedSymbol);
        // The coordinator reports its min and max models as changed when the unit is changed
        // elsewhere.
        Assert.Contains(nameof(IVolumeAndFlowSetupCoordinator.VolumeScalingAnalogMinMaxModels), raised);
        // Both models, min and max, now carry the new symbol.
        Assert.Equal(new[] { scaling.FlowScalingUnitSelectedSymbol, scaling.FlowScalingUnitSelectedSymbol },
            volumeAndFlow.VolumeScalingAnalogMinMaxModels.Select(m => m.UnitSymbol));
    }

    [Fact]
    public void PumpControlTypeChosenAfterTheFlowCompensationStep_TellsItWhetherThePumpCountApplies()
    {
        var configuration = _kernel.Get<IPumpConfiguration>();
        var flowCompensation = _kernel.Get<IFlowCompensationCoordinator>();
        // The single pump choice is made before subscribing, so only the later change is recorded.
        configuration.CurrentPumpControlType = PumpControlType.SinglePump;
        var raised = new List<string>();
        flowCompensation.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

        configuration.CurrentPumpControlType = PumpControlType.Cascade;
        // Switching to cascade raises a change for pump count applicability and makes it true.
        Assert.Contains(nameof(IFlowCompensationCoordinator.NumberOfPumpsSetupApplicable), raised);
        Assert.True(flowCompensation.NumberOfPumpsSetupApplicable);
    }

    [Fact]
    public void PidDefaultUnit_OnAPumpDriveWithoutFanDefaults_IsPercent()
    {
        // One product code feeds the device type, family and product lookups.
        const int pumpDrive = 23;
        _drive.Device.Setup(d => d.Classifier).Returns(new Classifier(Products.GetDeviceType(pumpDrive), Products.GetFamily(pumpDrive), Products.GetProduct(pumpDrive), 1));
        // Only this initializer is picked out and applied.
        var initializer = _kernel.GetAll<IProjectInitializer>().OfType<PidDefaultUnitProjectInitializer>().Single();

        Assert.True(initializer.IsApplicable);
        initializer.Apply();
        // Apply writes 74 to the PID unit select parameter.
        Assert.Equal(74m, _drive.Value("CmdqPidUnitSelect"));
    }
}
