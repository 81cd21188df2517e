using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autotune.Tests;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using Ninject;
using RENLEZA.Aoi.Coordinators.ApplySetup;
using RENLEZA.Aoi.Coordinators.S100;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.ViewModels;
using FenveZa.Connect.Extensions;
using Moq;
using Xunit;

// 145's F600, H300 and S100 guided setups on their sample drives, as the program offers and builds them: each view's
// kernel over the view on the drive, with the view's own handlers (F600View, H300View, S100View: their WPF controls
// do not load on Mono), taken with Next through every page, with one choice on each page that offers one, to its
// summary, whose first step commits the choices to the project drive. Offline: the summaries' download and save go on
// to take the drive online, which 041's link cannot do on Mono (WPF's dispatcher context).
public class AoiSampleDriveTests
{
    private static readonly string[] GuidedSetups =
    {
        "495E437A-7649-4E8D-BB9B-9E479E8B607A", // F600
        "FAC3B34A-026A-4562-A191-828366A884F8", // H300
        "EFDD6CC6-D12A-41B9-AAD6-97CACBA172B9", // S100
    };

    // The project activity's view manager, as the homepages ask it for their guided setup: 017's view provider offers
    // each of 145's setups for its own sample drive (F600 23, H300 AirH300 = 10, S100 CommanderS100 = 0x0201) and none
    // for the SD200.
    [Fact]
    public async Task EachSampleDriveIsOfferedItsGuidedSetup_AndTheSD200NoneOfThem()
    {
        var drives = new[] { await SampleDriveView.Open(5, 2), await SampleDriveView.Open(0, 23), await SampleDriveView.Open(0, 10), await SampleDriveView.Open(2, 1) };
        var views = HostComposition.Start().GetExportedValue<IViewManager>("Virgo.Activity.Project.ViewManager").GetViewInfos<IDeviceViewInfo>()
            .Where(v => GuidedSetups.Contains(v.ViewId)).OrderBy(v => Array.IndexOf(GuidedSetups, v.ViewId)).ToList();

        Assert.Equal(GuidedSetups, views.Select(v => v.ViewId));
        Assert.Equal(new[] { "", "495E437A-7649-4E8D-BB9B-9E479E8B607A", "FAC3B34A-026A-4562-A191-828366A884F8", "EFDD6CC6-D12A-41B9-AAD6-97CACBA172B9" },
            drives.Select(d => string.Join(",", views.Where(v => v.IsViewApplicableForDevice(d.Drive)).Select(v => v.ViewId))));
    }

    // F600: an induction motor with feedback (the drive goes to RFC-A, and the encoder page, mapped by F600Profile, joins
    // the pages) with an EnDat encoder of 2048 lines on the drive's first port (145's DrivePortsMap gives the F600 its
    // two ports), an inverted PID error, a trip on high PID feedback, a level switch on digital input 4 (the F600's
    // terminals in 145's I/O tables), dry-well detection and flow compensation; the project initializer routes analogue
    // input 1 to the PID feedback (20.016) and analogue input 2 to the hand mode reference (1.036).
    [Fact]
    public async Task F600_GoesThroughEveryPageToItsSummary_AndItsDownloadCommitsTheChoicesToTheProject()
    {
        var (drive, kernel) = await OpenF600();
        var wizard = kernel.Get<RENLEZA.Aoi.GuidedSetup.F600.F600ViewModel>();
        var pages = Walk(wizard.CommandNext, () => wizard.SelectedTabItem, new Dictionary<PageOrder, Action>
        {
            [PageOrder.PumpingMode] = () => kernel.Get<RENLEZA.Aoi.Coordinators.PumpingMode.F600.IPumpingModeCoordinator>().MotorControlTypeDataModels
                .Single(m => m.SelectionControlType == RENLEZA.Aoi.Enums.F600.MotorControlType.InductionWithFeedback).CommandChecked.Execute(null),
            [PageOrder.Encoder] = () =>
            {
                var encoder = ((RENLEZA.Aoi.PageViewModels.Encoder.F600.EncoderPageViewModel)wizard.SelectedTabItem.ContentViewModel).SelectedItem;
                Assert.True(encoder.IsVisible);
                encoder.EncoderTypeContentViewModel.Parameters.Single().SetValue(8m);
                encoder.FeedbackLocationContentViewModel.Parameters.Single(p => p.Name == "P1RotaryLinesPerRev").SetValue(2048m);
            },
            [PageOrder.Pid] = () => kernel.Get<RENLEZA.Aoi.Coordinators.Pid.F600.IPidSetupCoordinator>().PidErrorResponseInverted = 1,
            [PageOrder.PidThresholds] = () => kernel.Get<RENLEZA.Aoi.Coordinators.F600.IPidThresholdsCoordinator>().TripTheDriveIfPidGoesTooHigh = 1,
            [PageOrder.StartStop] = () =>
            {
                var startStop = kernel.Get<RENLEZA.Aoi.Coordinators.F600.IStartStopSetupCoordinator>();
                startStop.AreLevelSwitchesRequired = 1;
                Select(startStop.LevelSwitchesIoModels.Single(), "DI4");
            },
            [PageOrder.DryWell] = () => kernel.Get<RENLEZA.Aoi.Coordinators.F600.IDryWellSetupCoordinator>().IsDryWellDetectionRequired = 1,
            [PageOrder.FlowCompensation] = () => kernel.Get<RENLEZA.Aoi.Coordinators.F600.IFlowCompensationCoordinator>().IsFlowCompensationRequired = 1,
        });
        Assert.Equal(new[] { PageOrder.PumpingMode, PageOrder.Motor, PageOrder.Encoder, PageOrder.OptionModule, PageOrder.HandOffAuto, PageOrder.Pid,
            PageOrder.PidThresholds, PageOrder.StartStop, PageOrder.VolumeAndFlow, PageOrder.NoFlow, PageOrder.DryWell, PageOrder.FlowCompensation,
            PageOrder.PumpClean, PageOrder.Summary }, pages);

        ApplyOnline(kernel, 0, drive);
        Assert.Equal(2, drive.Mode.Value);
        // Single pump, with feedback; the F600's PID unit (74) and analogue inputs from the first pass's project initializers.
        Assert.Equal(new[] { 0m, 0m, 8m, 2048m, 74m, 20.016m, 1.036m, 1m, 1m, 1m, 20.045m, 1m, 1m }, Values(drive, "CmdqControlMode", "RfcFbckMode",
            "P1DeviceType", "P1RotaryLinesPerRev", "CmdqPidUnitSelect", "AnalogueInput1Destination", "AnalogueInput2Destination", "Pid1RefInvert",
            "Pid1FbkInvert", "CmdqPidFeedbackHighTripThresholdUu", "Dio04SourceDestination", "CmdqDryWellLowLoadMode", "CmdqFlowCompensationEnable"));
    }

    // F600 in cascade with one assist soft starter, whose run output is relay 1 (its output terminal in 145's I/O tables):
    // the relay's source points at the assist's run output (20.101).
    [Fact]
    public async Task F600_InCascade_RunsItsAssistStarterFromTheRelay()
    {
        var (drive, kernel) = await OpenF600();
        var wizard = kernel.Get<RENLEZA.Aoi.GuidedSetup.F600.F600ViewModel>();
        Walk(wizard.CommandNext, () => wizard.SelectedTabItem, new Dictionary<PageOrder, Action>
        {
            [PageOrder.PumpingMode] = () => kernel.Get<RENLEZA.Aoi.Coordinators.PumpingMode.F600.IPumpingModeCoordinator>().PumpControlTypeDataModels
                .Single(m => m.SelectionControlType == RENLEZA.Aoi.Enums.F600.PumpControlType.Cascade).CommandChecked.Execute(null),
            [PageOrder.Cascade] = () =>
            {
                var cascade = kernel.Get<RENLEZA.Aoi.Coordinators.F600.ICascadeSetupCoordinator>();
                cascade.NumberOfSoftStartersInThisSystem = 1;
                Select(cascade.AssistControlIoModels.Single(), "RL1");
            },
        });

        ApplyOnline(kernel, 0, drive);
        Assert.Equal(new[] { 2m, 20.101m }, Values(drive, "CmdqNumberOfPumps", "Relay1Source"));
    }

    // H300: a permanent-magnet motor (RFC-S), a closed-loop PID reference (analogue input 1 in mode 4 feeds PID 1, 7.001,
    // which drives preset 1, 1.021), an analogue PID reference (7.002) and fire mode activated by digital I/O 1 as an
    // input (the H300's terminals in 145's I/O tables).
    [Fact]
    public async Task H300_GoesThroughEveryPageToItsSummary_AndItsDownloadCommitsTheChoicesToTheProject()
    {
        var view = await SampleDriveView.Open(0, 10);
        var setup = new RENLEZA.Aoi.Ninject.Bootstrapper.H300.Bootstrapper();
        setup.Initialize(view);
        var kernel = setup.Kernel;
        // As H300View (offline mode changes return to the first page).
        var tabs = kernel.Get<ITabNavigationService>();
        kernel.Get<IDriveModeService>().DriveModeChangeCompleted += (s, e) => { tabs.ResetTabs(); tabs.GoToStartTab(); };
        tabs.TabVisibilityCompletedHandler += (s, e) => InitializeSettings(kernel, projectInitializers: false);
        var wizard = kernel.Get<RENLEZA.Aoi.GuidedSetup.H300.H300ViewModel>();
        wizard.Initialize(view.CommandManager);

        var pages = Walk(wizard.CommandNext, () => wizard.SelectedTabItem, new Dictionary<PageOrder, Action>
        {
            [PageOrder.PumpingMode] = () => kernel.Get<RENLEZA.Aoi.Coordinators.PumpingMode.H300.IPumpingModeCoordinator>().MotorControlTypeDataModels
                .Single(m => m.SelectionControlType == RENLEZA.Aoi.Enums.H300.MotorControlType.PermanentMagnetSensorless).CommandChecked.Execute(null),
            [PageOrder.HandOffAuto] = () => kernel.Get<RENLEZA.Aoi.Coordinators.HandOffAuto.H300.IHandOffAutoSetupCoordinator>().SelectedAutoReference =
                RENLEZA.Aoi.Enums.H300.AutoModeReferenceType.ClosedLoopPID,
            [PageOrder.Pid] = () => kernel.Get<RENLEZA.Aoi.Coordinators.Pid.H300.IPidSetupCoordinator>().PidReferenceSource = RENLEZA.Aoi.Enums.H300.PidReferenceType.AnalogReference,
            [PageOrder.FireMode] = () =>
            {
                var fireMode = kernel.Get<RENLEZA.Aoi.Coordinators.H300.IFireModeCoordinator>();
                fireMode.FireModeRequired = 1;
                Select(fireMode.FireModeIoModels.Single(), "DIO1");
            },
        });
        Assert.Equal(new[] { PageOrder.PumpingMode, PageOrder.Motor, PageOrder.OptionModule, PageOrder.HandOffAuto, PageOrder.Pid, PageOrder.Bacnet,
            PageOrder.FireMode, PageOrder.Summary }, pages);

        ApplyOnline(kernel, 0, view.Drive);
        Assert.Equal(3, view.Drive.Mode.Value);
        Assert.Equal(new[] { 3m, 4m, 7.001m, 1.021m, 1m, 7.002m, 22.001m }, Values(view.Drive, "ReferenceSelector", "AnalogueInput1Mode", "Pid1FbkSource",
            "Pid1Destination", "Pid1Enable", "Pid1RefSource", "Dio01SourceDestination"));
    }

    // F600: another option module chosen while the start/stop page shows the level switch inputs: the page announces new
    // level switch and pipe filling input lists, built for the new module.
    [Fact]
    public async Task F600_AnotherOptionModuleChosen_RenewsTheStartStopPagesInputLists()
    {
        var (_, kernel) = await OpenF600();
        var page = kernel.Get<RENLEZA.Aoi.PageViewModels.F600.StartStopPageViewModel>();
        Assert.NotNull(page.LevelSwitchesIoContentViewModel);
        var renewed = new List<string>();
        page.PropertyChanged += (s, e) => renewed.Add(e.PropertyName);

        var slot = kernel.Get<RENLEZA.Aoi.Services.OptionModuleService.IOptionModuleService>().OptionModuleSelectorModels.First(m => m.AvailableOptionModules.Count > 1);
        slot.SelectedDevice = slot.AvailableOptionModules.Last(m => !Equals(m, slot.SelectedDevice));
        Assert.Equal(new[] { "PipeFillingIoContentViewModel", "LevelSwitchesIoContentViewModel" }, renewed.Where(p => p.EndsWith("IoContentViewModel")));
    }

    // H300 on a drive with no stored fire mode answer: the question starts unanswered (-1, not "No"), so the fire mode
    // reference the drive holds is kept rather than reset to its default as a "No" resets it.
    [Fact]
    public async Task H300_WithNoStoredFireModeAnswer_AsksTheQuestion_AndKeepsTheDrivesFireModeReference()
    {
        var view = await SampleDriveView.Open(0, 10);
        view.Drive.Parameter("FireModeReference").Value = 5m;
        // As the host's settings give a device setting the drive does not hold: the default asked for.
        Mock.Get(view.Settings).Setup(s => s.ReadSetting(It.IsAny<string>(), It.IsAny<long>(), SettingContext.Device))
            .Returns((string n, long v, SettingContext c) => v);
        var setup = new RENLEZA.Aoi.Ninject.Bootstrapper.H300.Bootstrapper();
        setup.Initialize(view);
        var kernel = setup.Kernel;

        var fireMode = kernel.Get<RENLEZA.Aoi.Coordinators.H300.IFireModeCoordinator>();
        Assert.Equal(-1, fireMode.FireModeRequired);
        Assert.Equal(5m, fireMode.FireModeModels.Single().Value.AsDecimal);
    }

    // F600 and H300: a motor type chosen after the motor page read the nameplate gives the nameplate of that type (an
    // induction motor's rated frequency, a servo motor's thermal time constant).
    [Theory]
    [InlineData(23)]
    [InlineData(10)]
    public async Task TheNameplate_FollowsAMotorTypeChosenAfterItWasRead(int product)
    {
        var kernel = product == 23 ? (await OpenF600()).Item2 : await OpenH300();
        var selection = kernel.Get<RENLEZA.Aoi.Services.Motor.IMotorSelectionService<FenveZa.Common.Devices.DriveModes, RENLEZA.Motors.MotorType>>();
        var motor = kernel.Get<RENLEZA.Aoi.Coordinators.Motor.IMotorSetupCoordinator>();

        selection.SelectedMotorType = RENLEZA.Aoi.Helpers.DataTypeHelper.CreateEnumComboItemDataModel(RENLEZA.Motors.MotorType.Induction, "Induction");
        Assert.Contains("RatedFrequency", motor.NameplateModels.Select(m => m.Name));
        selection.SelectedMotorType = RENLEZA.Aoi.Helpers.DataTypeHelper.CreateEnumComboItemDataModel(RENLEZA.Motors.MotorType.Servo, "Servo");
        Assert.Equal(new[] { false, true }, new[] { "RatedFrequency", "MotorThermalTimeConstant1" }.Select(motor.NameplateModels.Select(m => m.Name).Contains));
    }

    // S100: keypad start with a hardware enable (enable/run configuration 9) and binary presets (reference
    // configuration 4, at which the speed page asks no speed limits); its summary saves to the project.
    [Fact]
    public async Task S100_GoesThroughEveryPageToItsSummary_AndSavesTheChoicesToTheProject()
    {
        var view = await SampleDriveView.Open(2, 1);
        var setup = new RENLEZA.Aoi.Ninject.Bootstrapper.S100.Bootstrapper();
        setup.Initialize(view);
        var kernel = setup.Kernel;
        var wizard = kernel.Get<RENLEZA.Aoi.GuidedSetup.S100.S100ViewModel>();
        wizard.Initialize(view.CommandManager);

        var pages = Walk(wizard.CommandNext, () => wizard.SelectedTabItem, new Dictionary<PageOrder, Action>
        {
            [PageOrder.Control] = () =>
            {
                var control = kernel.Get<IControlSetupCoordinator>();
                control.SelectedMotorSpeedControlConfiguration = 3;
                control.HardwareEnableEnabled = 1;
                control.ReferenceConfigurationModels.Single().Value = 4m;
            },
            [PageOrder.Speed] = () => Assert.False(kernel.Get<ISpeedSetupCoordinator>().SpeedLimitConfigurationApplicable),
        });
        Assert.Equal(new[] { PageOrder.Welcome, PageOrder.Motor, PageOrder.Control, PageOrder.Speed, PageOrder.Summary }, pages);

        Apply(kernel, 1);
        Assert.Equal(new[] { 9m, 4m, 0m, 1m, 2m, 3m, 4m, 2m, 1m }, Values(view.Drive, "EnableRunConfiguration", "ReferenceConfiguration", "ReferenceSelector",
            "Reference1Select", "Reference2Select", "Reference3Select", "Reference4Select", "Di01Destination", "Di05Destination"));
    }

    /// <summary>145's F600 setup on the sample F600, as F600View builds it: the drive and the setup's kernel.</summary>
    private static async Task<(FenveZa.Devices.IDrive, IKernel)> OpenF600()
    {
        var view = await SampleDriveView.Open(0, 23);
        var setup = new RENLEZA.Aoi.Ninject.Bootstrapper.F600.Bootstrapper();
        setup.Initialize(view);
        var kernel = setup.Kernel;
        // As F600View: offline the drive's defaults do not load, so a mode change returns to the first page (Reload).
        var tabs = kernel.Get<ITabNavigationService>();
        kernel.Get<IDriveModeService>().DriveModeChangeCompleted += (s, e) => { tabs.ResetTabs(); tabs.GoToStartTab(); };
        tabs.TabVisibilityCompletedHandler += (s, e) => InitializeSettings(kernel, projectInitializers: true);
        var wizard = kernel.Get<RENLEZA.Aoi.GuidedSetup.F600.F600ViewModel>();
        wizard.Initialize(view.CommandManager);
        return (view.Drive, kernel);
    }

    /// <summary>145's H300 setup on the sample H300, as H300View builds it: the setup's kernel.</summary>
    private static async Task<IKernel> OpenH300()
    {
        var setup = new RENLEZA.Aoi.Ninject.Bootstrapper.H300.Bootstrapper();
        setup.Initialize(await SampleDriveView.Open(0, 10));
        return setup.Kernel;
    }

    /// <summary>Presses Next from the first page to the summary, making the page's choice on each page that has one; the pages it showed.</summary>
    private static PageOrder[] Walk(ICommand next, Func<AoiTabItemViewModel> page, IDictionary<PageOrder, Action> choices)
    {
        var pages = new List<PageOrder>();
        while (true)
        {
            var shown = page().TabPageOrder;
            Assert.NotNull(page().ContentViewModel);
            pages.Add(shown);
            if (choices.TryGetValue(shown, out var choose)) choose();
            if (!next.CanExecute(null)) return pages.ToArray();
            next.Execute(null);
            Assert.NotEqual(shown, page().TabPageOrder);
        }
    }

    /// <summary>Chooses the drive terminal on a page's terminal selector, as its list offers it.</summary>
    private static void Select(RENLEZA.Aoi.Models.Io.IIoParameterModel selector, string terminal) =>
        selector.SelectedItem = selector.IoParameters.Single(io => io.InputParameterData?.Terminal == terminal);

    /// <summary>What the F600 and H300 views do once the pages after the first are shown (their SettingsInitializer).</summary>
    private static void InitializeSettings(IKernel kernel, bool projectInitializers)
    {
        kernel.GetAll<RENLEZA.Aoi.Monitors.ServiceMonitors.IServiceMonitor>().ToList();
        foreach (var initializer in kernel.GetAll<RENLEZA.Aoi.Initializers.SettingsInitializers.ISettingsInitializer>().Where(i => i.IsApplicable).ToList())
            initializer.Apply();
        if (projectInitializers)
            foreach (var initializer in kernel.GetAll<RENLEZA.Aoi.Initializers.ProjectInitializers.IProjectInitializer>().Where(i => i.IsApplicable).ToList())
                initializer.Apply();
        kernel.GetAll<RENLEZA.Aoi.Monitors.ParameterMonitors.IParameterMonitor>().ToList();
    }

    /// <summary>Runs the summary's step.</summary>
    private static void Apply(IKernel kernel, int step)
    {
        var command = ((CommandFlowItem)kernel.Get<IApplySetupCoordinator>().FlowItems[step]).Command;
        Assert.True(command.CanExecute(null));
        command.Execute(null);
    }

    /// <summary>
    /// Runs the summary's step on the program's UI thread until the online manager (079) ends the online transition that
    /// the step starts for the drive (it fails here: no link opens).
    /// </summary>
    private static void ApplyOnline(IKernel kernel, int step, FenveZa.Devices.IDrive drive)
    {
        OnlineTransitionEventArgs ended = null;
        UiThread.Run(async () =>
        {
            HostComposition.Start().GetExportedValue<IOnlineManager>().OnlineTransitionCompleted += (s, e) =>
            {
                if (e.Drive == drive) ended = e;
            };
            Apply(kernel, step);
            await UiThread.Until(() => ended != null);
        });
        Assert.False(ended.Success);
    }

    private static decimal[] Values(FenveZa.Devices.IDevice drive, params string[] names) => names.Select(n => drive.Parameter(n).Value.AsDecimal).ToArray();
}
