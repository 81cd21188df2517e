using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.Ninject;
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Monitors.ServiceMonitors;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.GuidedSetup.Shared.Units;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using Ninject;
using Xunit;

// The PLC controlled motion setup (033) on the sample GT8 drive (M700) as the program builds it.
public class PlcControlledMotionTests
{
    // Opened on the M700 (open loop), the setup is taken with Next through every page to its summary, with a choice on
    // each page that offers one: a Siemens PLC (which resets the setup; speed shaft control stays), the induction motor
    // (for which the setup puts the drive in RFC-A), sensorless feedback, brake control enabled, a unit precision. Its
    // first step, the download, commits the setup to the project drive (the view's values were held until then) and
    // resets the drive online (the eCMP connection needs WPF's dispatcher, which Mono lacks: going online ends
    // unconnected here).
    [Fact]
    public void OnTheM700_NextToTheSummary_WhoseDownloadCommitsTheChoicesToTheProject()
    {
        UiThread.Run(async () =>
        {
            var view = await SampleDriveView.Open(0, 1);
            var setup = new PlcCmHost(view);
            var hardware = (HardwareSelectionPageViewModel)setup.Tabs.SelectedTabItem.ContentViewModel;
            hardware.PlcSelectionDataModels.Single(m => m.PlcType == PlcType.Siemens).CommandChecked.Execute(null);
            Assert.Equal((PlcType.Siemens, ControlType.SpeedShaftControl), (setup.Axis.CurrentPlcType, setup.Axis.CurrentControlType));

            var pages = new System.Collections.Generic.List<string>();
            while (true)
            {
                var page = setup.Tabs.SelectedTabItem;
                pages.Add(page.TabPageOrder.Identifier);
                switch (page.ContentViewModel)
                {
                    case MotorPageViewModel motor:
                        motor.SelectedMotorType = motor.ItemsMotorTypes.Single(m => m.Item == RENLEZA.Motors.MotorType.Induction);
                        break;
                    case EncoderPageViewModel encoder:
                        encoder.FeedbackModeContentViewModel.Parameters.Single().Value = 1;
                        break;
                    case MechanicalBrakePageViewModel brake:
                        brake.BrakeControlSwitch.Parameters.Single().Value = 1;
                        BrakeDiagramField(brake, "BcBrakeDelay").Value = 2.5m;
                        break;
                    case UnitsPageViewModel units:
                        units.SystemUnitSetting.UnitPrecisionSelected = units.SystemUnitSetting.UnitPrecisions.Single(p => p.Item == UnitPrecision.Precision3);
                        break;
                }
                if (!setup.ViewModel.CommandNext.CanExecute(null)) break;
                setup.ViewModel.CommandNext.Execute(null);
            }
            Assert.Equal(new[] { "HardwareSelection", "Motor", "OptionModule", "Encoder", "GearboxRatio", "HardLimits", "MechanicalBrake", "Units", "Rtmoe", "Summary" }, pages);
            Assert.Equal(DriveModes.RfcA, (DriveModes)(int)view.Device.Mode.Value);
            Assert.Equal(0m, view.Drive.Parameter("BcEnable").Value.AsDecimal);

            var summary = (SummaryPageViewModel)setup.Tabs.SelectedTabItem.ContentViewModel;
            // Download, autotune (RFC-A), save and start comms, the PLC code and documentation.
            Assert.Equal(4, summary.FlowItems.Count);
            var online = false;
            Autotune.Tests.HostComposition.Start().GetExportedValue<IOnlineManager>().OnlineTransitionCompleted += (s, e) => online = true;
            ((CommandFlowItem)summary.FlowItems.First()).Command.Execute(null);
            await UiThread.Until(() => online);
            Assert.Equal(new[] { 1m, 1m, 3m }, new[] { "BcEnable", "RfcFbckMode", "AppsMenu1PowerDownSaveInt1" }.Select(n => view.Drive.Parameter(n).Value.AsDecimal));
            // The closed-loop brake diagram's delay (speed shaft control: the apply delay), the post-release delay put
            // back to 0.1 s as the page opened with brake control off, and speed shaft control's motion controller.
            Assert.Equal(new[] { 2.5m, 0.1m, 1m }, new[] { "BcBrakeDelay", "BcPostBrakeReleaseDelay", "AmcSelect" }.Select(n => view.Drive.Parameter(n).Value.AsDecimal));
        });
    }

    // Frequency shaft control keeps the M700 in open loop: the brake page shows the open-loop diagram's fields. Brake
    // control on and the brake (release) delay set there reach the project drive with the download, with the apply
    // delay that the page put back to 0.1 s as it opened with brake control off.
    [Fact]
    public void OnTheM700InOpenLoop_TheBrakeDelaySetOnTheOpenLoopDiagram_ReachesTheProject()
    {
        UiThread.Run(async () =>
        {
            var view = await SampleDriveView.Open(0, 1);
            var setup = new PlcCmHost(view);
            await NextToTheSummaryAndDownload(setup, page =>
            {
                if (page is HardwareSelectionPageViewModel hardware)
                {
                    // As the page's radio buttons do: the checked one is unchecked before the new one is checked.
                    hardware.ControlSelectionDataModels.Single(m => m.IsChecked).CommandUnchecked.Execute(null);
                    hardware.ControlSelectionDataModels.Single(m => m.SelectionControlType == ControlType.FrequencyShaftControl).CommandChecked.Execute(null);
                    Assert.Equal(ControlType.FrequencyShaftControl, setup.Axis.CurrentControlType);
                }
                if (page is MechanicalBrakePageViewModel brake)
                {
                    brake.BrakeControlSwitch.Parameters.Single().Value = 1;
                    BrakeDiagramField(brake, "BcBrakeDelay").Value = 2.5m;
                }
            });
            Assert.Equal(DriveModes.OpenLoop, (DriveModes)(int)view.Device.Mode.Value);
            Assert.Equal(new[] { 1m, 2.5m, 0.1m }, new[] { "BcEnable", "BcBrakeDelay", "BcBrakeApplyDelay" }.Select(n => view.Drive.Parameter(n).Value.AsDecimal));
        });
    }

    /// <summary>The brake diagram's field (the brake page's legend for the drive mode places it) of the parameter.</summary>
    private static FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels.IParameterViewModel BrakeDiagramField(MechanicalBrakePageViewModel brake, string name)
        => brake.BrakeDiagramParameters.Models.SelectMany(m => m.ContentViewModel.Parameters).Single(p => p.Name == name);

    // On the hard limits page the M700's digital input 4 is chosen for the forward limit switch: the download points the
    // terminal at the limit switch (6.35) in the project drive.
    [Fact]
    public void OnTheM700_AHardLimitTerminal_PointsAtTheLimitSwitchInTheProject()
    {
        UiThread.Run(async () =>
        {
            var view = await SampleDriveView.Open(0, 1);
            await NextToTheSummaryAndDownload(new PlcCmHost(view), page =>
            {
                if (page is HardLimitsPageViewModel limits)
                    limits.IoParameterViewModelForward.SelectedItem = limits.IoParameterViewModelForward.IoParameters.Single(t => t.InputParameterData?.CommonName == "Digital Input 4");
            });
            Assert.Equal(6.035m, view.Drive.Parameter("Dio04SourceDestination").Value.AsDecimal);
        });
    }

    // A conveyor chosen on the hardware page (speed shaft control takes every machine): its page comes and takes a
    // circumference of 100 mm. The units page, in millimetres to 3 places, works the user-unit ratio out from it and
    // from the counts per revolution of the drive's first port (its AB encoder, 2^16 at 16 normalisation turns): the
    // download writes 100000 / 65536 = 3125 / 2048 user units per count, and the output ratio as its inverse.
    [Fact]
    public void OnTheM700_AConveyor_WhosePageComesAndWhoseUnitsWriteTheUserUnitRatio()
    {
        UiThread.Run(async () =>
        {
            var view = await SampleDriveView.Open(0, 1);
            var setup = new PlcCmHost(view);
            ((HardwareSelectionPageViewModel)setup.Tabs.SelectedTabItem.ContentViewModel).MachineSelectionDataModels
                .Single(m => m.SelectionControlType == MachineType.Conveyor).CommandChecked.Execute(null);
            var pages = await NextToTheSummaryAndDownload(setup, page =>
            {
                if (page is ConveyorPageViewModel conveyor) conveyor.UnitInput = 100;
                if (page is UnitsPageViewModel units)
                {
                    units.SystemUnitSetting.UnitTypeSelected = units.SystemUnitSetting.UnitTypes.Single(u => u.Item == UnitType.Millimetre);
                    units.SystemUnitSetting.UnitPrecisionSelected = units.SystemUnitSetting.UnitPrecisions.Single(p => p.Item == UnitPrecision.Precision3);
                }
            });
            Assert.Equal(new[] { "Encoder", "Conveyor", "HardLimits" }, pages.Skip(3).Take(3));
            Assert.Equal(new[] { 3125m, 2048m, 2048m, 3125m }, UserUnitRatios.Select(n => view.Drive.Parameter(n).Value.AsDecimal));
        });
    }

    // Feedback from an EnDat encoder on the drive's first port: the encoder page offers the port (the M700 has two of its
    // own) as the motor control feedback and shows its tab, where the type is chosen. On the units page, in degrees to
    // 2 places, 12 normalisation turns give the encoder 2^20 counts per revolution, so the gearbox (speed shaft
    // control's machine, 1:1) takes 36000 user units per 1048576 counts, 1125 / 32768. The download writes them.
    [Fact]
    public void OnTheM700_AnEncoderOnTheDrivesFirstPort_WhoseCountsPerRevolutionGiveTheUserUnitRatio()
    {
        UiThread.Run(async () =>
        {
            var view = await SampleDriveView.Open(0, 1);
            var setup = new PlcCmHost(view);
            await NextToTheSummaryAndDownload(setup, page =>
            {
                if (page is EncoderPageViewModel encoder)
                {
                    Assert.Equal(new[] { 0L }, encoder.MotorControlFeedbackContentViewModel.Parameters.Single().MnemonicCaptionList.Select(c => c.Value));
                    Assert.Equal(EncoderDrivePortOrder.DriveP1, encoder.EncoderViewModels.Single(e => e.IsVisible).EncoderDrivePortOrder);
                    encoder.SelectedItem.EncoderTypeContentViewModel.Parameters.Single().Value = 8;
                }
                if (page is UnitsPageViewModel units)
                {
                    units.PositionFeedbackResolutionParameters.Parameters.Single().Value = 12;
                    units.SystemUnitSetting.UnitTypeSelected = units.SystemUnitSetting.UnitTypes.Single(u => u.Item == UnitType.Degree);
                    units.SystemUnitSetting.UnitPrecisionSelected = units.SystemUnitSetting.UnitPrecisions.Single(p => p.Item == UnitPrecision.Precision2);
                }
            });
            Assert.Equal(new[] { 0m, 0m, 8m, 12m }, new[] { "RfcFbckMode", "MotorControlFbck", "P1DeviceType", "P1NormalisationTurns" }.Select(n => view.Drive.Parameter(n).Value.AsDecimal));
            Assert.Equal(new[] { 1125m, 32768m, 32768m, 1125m }, UserUnitRatios.Select(n => view.Drive.Parameter(n).Value.AsDecimal));
        });
    }

    // The ball-screw page's gearbox box, once checked, is checked again when the setup opens anew on the drive.
    [Fact]
    public void OnTheM700_TheBallScrewsGearboxBox_StaysCheckedWhenTheSetupOpensAgain()
    {
        UiThread.Run(async () =>
        {
            var view = await SampleDriveView.Open(0, 1);
            BallScrewLinearSlidePageViewModel NextToTheBallScrewPage(PlcCmHost setup)
            {
                while (!(setup.Tabs.SelectedTabItem.ContentViewModel is BallScrewLinearSlidePageViewModel))
                {
                    if (setup.Tabs.SelectedTabItem.ContentViewModel is MotorPageViewModel motor)
                        motor.SelectedMotorType = motor.ItemsMotorTypes.Single(m => m.Item == RENLEZA.Motors.MotorType.Induction);
                    setup.ViewModel.CommandNext.Execute(null);
                }
                return (BallScrewLinearSlidePageViewModel)setup.Tabs.SelectedTabItem.ContentViewModel;
            }
            var first = new PlcCmHost(view);
            var hardware = (HardwareSelectionPageViewModel)first.Tabs.SelectedTabItem.ContentViewModel;
            hardware.PlcSelectionDataModels.Single(m => m.PlcType == PlcType.Siemens).CommandChecked.Execute(null);
            ((HardwareSelectionPageViewModel)first.Tabs.SelectedTabItem.ContentViewModel).MachineSelectionDataModels
                .Single(m => m.SelectionControlType == MachineType.BallScrewLinearSlide).CommandChecked.Execute(null);
            NextToTheBallScrewPage(first).IsCheckedGearbox = true;

            Assert.True(NextToTheBallScrewPage(new PlcCmHost(view)).IsCheckedGearbox);
        });
    }

    private static readonly string[] UserUnitRatios =
        { "AmcSlaveUserUnitsRatioNumerator", "AmcSlaveUserUnitsRatioDenominator", "AmcOutputUserUnitsRatioNumerator", "AmcOutputUserUnitsRatioDenominator" };

    /// <summary>
    /// With a Siemens PLC and the induction motor, and the given choices on each page, the setup is taken with Next to
    /// its summary, whose download commits it to the project drive. Gives the pages passed.
    /// </summary>
    private static async System.Threading.Tasks.Task<System.Collections.Generic.List<string>> NextToTheSummaryAndDownload(PlcCmHost setup, System.Action<object> choose)
    {
        ((HardwareSelectionPageViewModel)setup.Tabs.SelectedTabItem.ContentViewModel).PlcSelectionDataModels
            .Single(m => m.PlcType == PlcType.Siemens).CommandChecked.Execute(null);
        var pages = new System.Collections.Generic.List<string>();
        for (var page = setup.Tabs.SelectedTabItem; ; page = setup.Tabs.SelectedTabItem)
        {
            pages.Add(page.TabPageOrder.Identifier);
            if (page.ContentViewModel is MotorPageViewModel motor)
                motor.SelectedMotorType = motor.ItemsMotorTypes.Single(m => m.Item == RENLEZA.Motors.MotorType.Induction);
            choose(page.ContentViewModel);
            if (!setup.ViewModel.CommandNext.CanExecute(null)) break;
            setup.ViewModel.CommandNext.Execute(null);
        }
        var online = false;
        Autotune.Tests.HostComposition.Start().GetExportedValue<IOnlineManager>().OnlineTransitionCompleted += (s, e) => online = true;
        ((CommandFlowItem)((SummaryPageViewModel)setup.Tabs.SelectedTabItem.ContentViewModel).FlowItems.First()).Command.Execute(null);
        await UiThread.Until(() => online);
        return pages;
    }

    /// <summary>
    /// What the setup's view (033's PlcCmView, a WPF control) does with its setup: it builds it as it opens on the
    /// drive; once the tabs are shown it runs the setup's initializers (the project ones the first time); a change of
    /// the axis configuration (a PLC chosen) resets it: the parameters go back to their defaults, the settings are
    /// kept over a new setup.
    /// </summary>
    private sealed class PlcCmHost
    {
        private readonly SampleDriveView _view;
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();
        private bool _initializing;
        private bool _initialized;
        private System.Collections.Generic.IDictionary<string, object> _settingsToRestore = new System.Collections.Generic.Dictionary<string, object>();

        internal PlcCmHost(SampleDriveView view)
        {
            _view = view;
            _bootstrapper.InitializeAll(view);
            Initialise();
        }

        internal IKernel Kernel => _bootstrapper.Kernel;

        internal ITabNavigationService Tabs => Kernel.Get<ITabNavigationService>();

        internal PlcCmViewModel ViewModel => Kernel.Get<PlcCmViewModel>();

        internal IAxisConfiguration Axis => Kernel.Get<IAxisConfiguration>();

        private void Initialise()
        {
            _initializing = true;
            Kernel.Get<IAxisConfiguration>().PropertyChanged += (s, e) => Reset();
            Tabs.TabVisibilityCompletedHandler += (s, e) =>
            {
                Kernel.GetAll<IServiceMonitor>().ToList();
                foreach (var initializer in Kernel.GetAll<ISettingsInitializer>().Where(i => i.IsApplicable).ToList()) initializer.Apply();
                if (!_initialized)
                    foreach (var initializer in Kernel.GetAll<IProjectInitializer>().Where(i => i.IsApplicable).ToList()) initializer.Apply();
                if (_settingsToRestore.Any())
                {
                    _view.Settings.Import(_settingsToRestore);
                    _settingsToRestore.Clear();
                }
                _initialized = true;
            };
            var driveModes = Kernel.Get<IDriveModeService>();
            driveModes.DriveModeChanging += (s, e) => _settingsToRestore = _view.Settings.Export();
            driveModes.DriveModeChangeCompleted += (s, e) =>
            {
                if (!e.Succeeded) return;
                _view.Parameters.CommitOnlyModified();
                var page = Tabs.SelectedTabItem.TabPageOrder;
                Reload();
                Tabs.SetTabVisibility();
                Tabs.GoToTab(page);
            };
            ViewModel.Initialize(_view.CommandManager);
            if (_initialized) Tabs.SetTabVisibility();
            _initializing = false;
        }

        private void Reload()
        {
            if (_initializing) return;
            Tabs.ResetTabs();
            Tabs.GoToStartTab();
        }

        private void Reset()
        {
            if (_initializing) return;
            var settings = Kernel.Get<ISettingsProviderImportExport>().Export();
            foreach (var parameter in _view.Parameters.ToList()) parameter?.ToDefault();
            _view.Parameters.Clear();
            _view.Stored.Clear();
            _bootstrapper.InitializeExcConfig(_view);
            _initializing = true;
            Kernel.Get<ISettingsProviderImportExport>().Import(settings);
            _bootstrapper.LoadConfigurationDependentModules();
            Initialise();
        }
    }
}
