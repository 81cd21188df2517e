using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Monitors.ParameterMonitors;
using FenveZa.GuidedSetup.Shared.Services.DocumenationService;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.GuidedSetup.SolarPump;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.GuidedSetup.SolarPump.Ninject;
using FenveZa.GuidedSetup.SolarPump.PageViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using Ninject;
using Xunit;

// The solar pump setup (167) on the sample GT8 drive (M700) as the program builds it.
public class SolarPumpCoordinatorsTests
{
    // Opened on the M700, the setup is taken with Next through every page to its summary, with a choice on each page
    // that offers one: a cascade leader (which resets the setup), a run delay, the PID's high feedback trip, a pre-sleep
    // boost, dry well detection by load, the irradiation sensor on a DC supply, a stop on the volume pumped, timed pump
    // cleaning. Its first step, the download, commits the choices to the project drive (until then the view held
    // them) and saves the drive as user save (1.0 = 1001, then 10.38 = 100). Its documents are the solar pump
    // solution's folder under the common documents.
    [Fact]
    public void OnTheM700_NextToTheSummary_WhoseDownloadCommitsTheChoicesAndSavesTheDrive()
    {
        UiThread.Run(async () =>
        {
            var view = await SampleDriveView.Open(0, 1);
            var setup = new SolarPumpHost(view);
            var mode = (SolarPumpModePageViewModel)setup.Tabs.SelectedTabItem.ContentViewModel;
            // A radio button group: the checked button is unchecked as another is checked.
            mode.PumpControlTypeDataModels.Single(m => m.IsChecked).CommandUnchecked.Execute(null);
            mode.PumpControlTypeDataModels.Single(m => m.SelectionControlType == SolarPumpControlType.CascadeLeader).CommandChecked.Execute(null);
            Assert.Equal(SolarPumpControlType.CascadeLeader, setup.Kernel.Get<ISolarPumpConfiguration>().CurrentSolarPumpControlType);

            var pages = new List<string>();
            while (setup.Tabs.SelectedTabItem.TabPageOrder.Identifier != "Summary")
            {
                var page = setup.Tabs.SelectedTabItem;
                pages.Add(page.TabPageOrder.Identifier);
                switch (page.ContentViewModel)
                {
                    case AutoAndManualPageViewModel autoAndManual:
                        autoAndManual.RunDelayRequiredQuestionViewModel.SelectedValue = 1;
                        break;
                    case PIDPageViewModel pid:
                        pid.PumpPIDHighThresholdRequiredQuestionViewModel.SelectedValue = 1;
                        break;
                    case StartAndStopPageViewModel startAndStop:
                        startAndStop.WakeAndSleepPreSleepBoostRequiredQuestionViewModel.SelectedValue = 1;
                        break;
                    case DryWellPageViewModel dryWell:
                        dryWell.DryWellModeSetupContentViewModel.Parameters.Single().Value = 1;
                        dryWell.DryWellLoadDetectionRequiredQuestionViewModel.SelectedValue = 1;
                        break;
                    case PowerSupplyPageViewModel powerSupply:
                        powerSupply.IrradiationSensorControlDcQuestionViewModel.SelectedValue = 1;
                        break;
                    case VolumeAndFlowPageViewModel volumeAndFlow:
                        volumeAndFlow.StopOnVolumeThresholdRequiredQuestionViewModel.SelectedValue = 1;
                        break;
                    case PumpCleaningPageViewModel pumpCleaning:
                        pumpCleaning.PumpCleaningRequiredQuestionViewModel.SelectedValue = 1;
                        pumpCleaning.TimeIntervalQuestionViewModel.SelectedValue = 1;
                        break;
                }
                setup.ViewModel.CommandNext.Execute(null);
            }
            Assert.Equal(new[] { "Configuration", "OptionModule", "MotorAndFeedback", "AutoAndManual", "PID", "StartAndStop", "DryWell", "PowerSupply",
                "VolumeAndFlow", "PumpCleaning", "Cascade" }, pages);

            var names = new[] { "PumpLeaderAssistMode", "RunDelay", "PID_FeedbackHighTripThreshold", "PID_PreSleepBoost", "DryWellMode", "DryWellThresholdNoFlow",
                "DryWellThresholdMaxFlow", "IrradiationSensorMode", "VolumePumpedStopthreshold", "CleaningIntervalTime" };
            IEnumerable<decimal> Project() => names.Select(n => view.Drive.Parameter(n).Value.AsDecimal);
            // The pump arrangement and the volume stop are written to the drive as they are chosen, the other choices held.
            Assert.Equal(new[] { 1m, 0m, 0m, 0m, 0m, 100m, 100m, 0m, 100m, 0m }, Project());
            var summary = (SummaryPageViewModel)setup.Tabs.SelectedTabItem.ContentViewModel;
            ((CommandFlowItem)summary.FlowItems.First()).Command.Execute(null);
            Assert.Equal(new[] { 1m, 5m, 1m, 3m, 1m, 9m, 90m, 3m, 100m, 1440m }, Project());
            Assert.Equal((1001m, 100m), (view.Drive.Parameter(1, 0).Value.AsDecimal, view.Drive.Parameter(10, 38).Value.AsDecimal));

            Assert.False(setup.Kernel.Get<IDocumentationService>().TryLoadPath(out var missing));
            Assert.EndsWith(System.IO.Path.Combine("FenveZa", "Solar Pump Solution"), missing);
        });
    }

    // The auto run input routed from the M700's digital input 4 on the auto and manual page, the PID feedback from its
    // analogue input 1 on the PID page, the AC supply applied input (hybrid supply, the default) from its digital input 5
    // on the power supply page: the download points each terminal at its input (30.13, 30.58, 30.77) in the project drive.
    [Fact]
    public void OnTheM700_DriveTerminalsRoutedToTheSetupsInputs_PointAtThemInTheProject()
    {
        UiThread.Run(async () =>
        {
            var view = await SampleDriveView.Open(0, 1);
            var setup = new SolarPumpHost(view);
            void Route(FenveZa.GuidedSetup.Shared.ViewModels.Io.IIoParameterViewModel input, string terminal) =>
                input.SelectedItem = input.IoParameters.Single(t => t.InputParameterData?.CommonName == terminal);
            while (setup.Tabs.SelectedTabItem.TabPageOrder.Identifier != "Summary")
            {
                switch (setup.Tabs.SelectedTabItem.ContentViewModel)
                {
                    case AutoAndManualPageViewModel autoAndManual:
                        Route(autoAndManual.AutoAndManualTerminalConfigurationContentViewModel.IoParameters.Single(p => p.Label == "Auto run input"), "Digital Input 4");
                        break;
                    case PIDPageViewModel pid:
                        Route(pid.PumpPIDAnalogFeedbackContentViewModel.IoParameters.Single(), "Analogue Input 1");
                        break;
                    case PowerSupplyPageViewModel powerSupply:
                        Route(powerSupply.ACPowerSupplyIOContentViewModel.IoParameters.Single(), "Digital Input 5");
                        break;
                }
                setup.ViewModel.CommandNext.Execute(null);
            }
            ((CommandFlowItem)((SummaryPageViewModel)setup.Tabs.SelectedTabItem.ContentViewModel).FlowItems.First()).Command.Execute(null);
            Assert.Equal(new[] { 30.013m, 30.058m, 30.077m }, new[] { "Dio04SourceDestination", "AnalogueInput1Destination", "Dio05SourceDestination" }.Select(n => view.Drive.Parameter(n).Value.AsDecimal));
        });
    }

    // Induction sensorless on the M700, at the motor page: a feedback mode other than sensorless set on the drive
    // (3.24 = 0) is put back to sensorless (3.24 = 1), once.
    [Fact]
    public void SensorlessOnTheM700_AnotherFeedbackModeIsPutBackToSensorless()
    {
        UiThread.Run(async () =>
        {
            var (feedbackMode, _, _) = await SensorlessMotorPage();

            feedbackMode.Value = new FenveZa.Parameters.Values.PValue(0m);

            Assert.Equal(1m, feedbackMode.Value.AsDecimal);
        });
    }

    // The motor page holds the host's motor and feedback view; when the feedback mode is put back to sensorless, the page
    // shows a new motor and feedback view in place of the old one.
    [Fact]
    public void SensorlessOnTheM700_AFeedbackModePutBack_TheMotorPageShowsANewMotorView()
    {
        UiThread.Run(async () =>
        {
            var (feedbackMode, motor, made) = await SensorlessMotorPage();
            var shown = motor.MotorAndEncoderView;
            var changed = new List<string>();
            motor.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            feedbackMode.Value = new FenveZa.Parameters.Values.PValue(0m);

            Assert.NotSame(shown, motor.MotorAndEncoderView);
            Assert.Same(made.Last(), motor.MotorAndEncoderView);
            Assert.Contains(nameof(MotorPageViewModel.MotorAndEncoderView), changed);
        });
    }

    /// <summary>The setup on the M700 with induction sensorless chosen, at its motor page: the drive's feedback mode (as
    /// the setup monitors it), the page, and the motor and feedback views the host made for it.</summary>
    private static async System.Threading.Tasks.Task<(FenveZa.Parameters.IParameter, MotorPageViewModel, List<FenveZa.Connect.Extensions.IConnectViewHost>)> SensorlessMotorPage()
    {
        var view = await SampleDriveView.Open(0, 1);
        var made = new List<FenveZa.Connect.Extensions.IConnectViewHost>();
        view.OnCreateView += (s, e) => made.Add(e.Result = new Moq.Mock<FenveZa.Connect.Extensions.IConnectViewHost>().Object);
        var setup = new SolarPumpHost(view);
        var mode = (SolarPumpModePageViewModel)setup.Tabs.SelectedTabItem.ContentViewModel;
        mode.MotorControlTypeDataModels.Single(m => m.IsChecked).CommandUnchecked.Execute(null);
        mode.MotorControlTypeDataModels.Single(m => m.SelectionControlType == MotorControlType.InductionSensorless).CommandChecked.Execute(null);
        while (setup.Tabs.SelectedTabItem.TabPageOrder.Identifier != "MotorAndFeedback")
            setup.ViewModel.CommandNext.Execute(null);
        return (view.MonitoredParameters.Parameter("RfcFbckMode"), (MotorPageViewModel)setup.Tabs.SelectedTabItem.ContentViewModel, made);
    }

    // Control word (3) is the control input mode whose watchdog applies: a required watchdog keeps its timeout there,
    // and another mode switches it off.
    [Fact]
    public void ControlWordMode_KeepsTheRequiredWatchdog_OtherModesSwitchItOff()
    {
        var drive = new HvacSolarPumpDrive("ControlInputMode", "PumpControlWordWatchdogTimeout", "PumpControlWord", "PumpStatusWord", "PumpAlarmWord");
        var autoAndManual = drive.Kernel(new SolarPumpModules()).Get<IAutoAndManualCoordinator>();
        var mode = drive.Parameters.Parameter("ControlInputMode");

        autoAndManual.IsControlWordWatchdogRequired = 1;
        mode.Value = 3;
        Assert.Equal((1L, 5m), (autoAndManual.IsControlWordWatchdogRequired, drive.Value("PumpControlWordWatchdogTimeout")));
        mode.Value = 2;
        Assert.Equal((0L, 0m), (autoAndManual.IsControlWordWatchdogRequired, drive.Value("PumpControlWordWatchdogTimeout")));
    }

    // The firmware download (the setup's first step) on a Commander C200 (1.8) online whose power stage is large
    // (11.66 = 0): a power stage of the new generation (11.35 at 1.11.00 or later) is sent the newer large power image
    // (01.11.01.58), an older one the older image (01.10.01.58), as the normal power images go.
    [Theory]
    [InlineData(1110000, "PowerLarge_V01110158.img")]
    [InlineData(1100106, "PowerLarge_V01100158.img")]
    public void CommanderC200_WithALargePowerStage_IsSentTheLargePowerImageOfItsGeneration(int powerFirmware, string image)
    {
        var drive = new HvacSolarPumpDrive();
        var underlying = new Moq.Mock<FenveZa.Devices.IDevice> { DefaultValue = Moq.DefaultValue.Mock };
        underlying.Setup(d => d.FirmwareVersion).Returns(1110304);
        underlying.Setup(d => d.Parameter(11, 35)).Returns(new FenveZa.Parameters.Parameter(11, 35, new FenveZa.Parameters.Values.PValue(powerFirmware)));
        underlying.Setup(d => d.Parameter(11, 66)).Returns(new FenveZa.Parameters.Parameter(11, 66, new FenveZa.Parameters.Values.PValue(0m)));
        drive.Device.Setup(d => d.Classifier).Returns(new FenveZa.Devices.Implementation.Classifier(FenveZa.Devices.DeviceType.Drive, 1, 8));
        drive.Device.Setup(d => d.IsOnline).Returns(true);
        drive.Device.Setup(d => d.UnderlyingDevice).Returns(underlying.Object);
        IDictionary<string, object> sent = null;
        var transfer = new Moq.Mock<System.Windows.Input.ICommand>();
        transfer.Setup(c => c.Execute(Moq.It.IsAny<object>())).Callback<object>(a => sent = (IDictionary<string, object>)a);
        var commands = new Moq.Mock<FenveZa.Connect.Extensions.IConnectCommandManager> { DefaultValue = Moq.DefaultValue.Mock };
        commands.Setup(c => c.GetCommandByName("FirmwareTransferCommand")).Returns(transfer.Object);
        drive.View.Setup(v => v.CommandManager).Returns(commands.Object);
        var setup = drive.Kernel(new SolarPumpModules()).Get<SolarPumpViewModel>();
        setup.Initialize(commands.Object);

        ((CommandFlowItem)setup.StartFlowItems.First()).Command.Execute(null);

        Assert.EndsWith(image, (string)sent["power_firmware_path"]);
    }

    /// <summary>
    /// What the setup's view (167's SolarPump, a WPF control) does with its setup: it builds it and applies the
    /// solution's custom menu as it opens on the drive; once the tabs are shown it runs the setup's initializers (the
    /// project ones the first time); a change of the pump configuration resets it: the parameters go back to their
    /// defaults, the settings are kept over a new setup.
    /// </summary>
    private sealed class SolarPumpHost
    {
        private readonly SampleDriveView _view;
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();
        private bool _initializing;
        private bool _initialized;

        internal SolarPumpHost(SampleDriveView view)
        {
            _view = view;
            _bootstrapper.Initialize(view);
            typeof(SolarPump).GetMethod("ApplyCustomMenu", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { view.Device });
            Initialise();
        }

        internal IKernel Kernel => _bootstrapper.Kernel;

        internal ITabNavigationService Tabs => Kernel.Get<ITabNavigationService>();

        internal SolarPumpViewModel ViewModel => Kernel.Get<SolarPumpViewModel>();

        private void Initialise()
        {
            _initializing = true;
            Kernel.Get<ISolarPumpConfiguration>().PropertyChanged += (s, e) => Reset();
            Tabs.TabVisibilityCompletedHandler += (s, e) =>
            {
                foreach (var initializer in Kernel.GetAll<ISettingsInitializer>().Where(i => i.IsApplicable).ToList()) initializer.Apply();
                if (!_initialized)
                    foreach (var initializer in Kernel.GetAll<IProjectInitializer>().Where(i => i.IsApplicable).ToList()) initializer.Apply();
                Kernel.GetAll<IParameterMonitor>().ToList();
                _initialized = true;
            };
            ViewModel.Initialize(_view.CommandManager);
            if (_initialized) Tabs.SetTabVisibility();
            _initializing = false;
        }

        private void Reset()
        {
            if (_initializing) return;
            var settings = Kernel.Get<ISettingsProviderImportExport>().Export();
            Tabs.ResetTabs();
            Tabs.GoToStartTab();
            foreach (var parameter in _view.Parameters.ToList()) parameter?.ToDefault();
            _view.Parameters.Clear();
            _view.Stored.Clear();
            _bootstrapper.Initialize(_view);
            _initializing = true;
            Kernel.Get<ISettingsProviderImportExport>().Import(settings);
            _initializing = false;
            Initialise();
        }
    }
}
