/*
 * Drives a safety-module diagnostics view. InitialiseMain attaches to the option's safety manager,
 * subscribes to its events, builds averagers for the encoder parameters and restores the saved
 * averaging size. The state, mode, configuration-signature and verification events all lead to
 * UpdateViewState. UpdateViewState works out a DiagnosticViewState, runs the comms value monitor
 * only while testing, and enables the 50 ms statistics timer whenever the module is online. While
 * the monitor runs, returned values are written into the looped parameters, and each timer tick
 * recalculates every averager. Commands enter or exit test mode and start a download, closing the
 * view while testing asks the user first, and Dispose unsubscribes and saves the averaging size.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.PropertyCollection;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.UICommon.WPFCustomControls.MessageBox;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using ActivityShellMB = FenveZa.ActivityShell.Contracts.UI.MessageDialog;
using MessageBox = FenveZa.UICommon.WPFCustomControls.MessageBox.MessageBox;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics
{
    /// <summary>
    /// NonShared creation means every import of this view gets its own view model instance, so the
    /// timer, monitor and event subscriptions belong to one view.
    /// </summary>
    [FenveZa.Services.UI.Views.ExportDriveView("Virgo.Views.Options.SafetyViews.Diagnostics")]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    class DiagnosticsMainViewModel : MainViewModel
    {
        #region Properties

        public FunctionValuesViewModel FunctionDiagnostics { get; private set; }

        public System.Collections.Generic.List<TestDuration> TestDurations { get; private set; }

        public TestDuration SelectedTestDuration { get; set; }

        public System.Windows.Input.ICommand EnterTestModeCommand { get; private set; }

        public System.Windows.Input.ICommand ExitTestModeCommand { get; private set; }

        public System.Windows.Input.ICommand DownloadConfigurationCommand { get; private set; }

        public DateTime TestEndTime { get; set; }

        public bool TestEndTimeAvailable { get; set; }

        public DiagnosticViewState ViewState { get; set; }

        public FenveZa.Parameters.IParameter SafeTorqueOffParameter { get; set; }

        public FenveZa.Parameters.IParameter LastAlarmParameter { get; private set; }

        public ParameterValueAverager EncoderPositionAverager { get; private set; }
        
        public ParameterValueAverager EncoderRelativePositionAverager { get; private set; }

        public ParameterValueAverager EncoderSpeedAverager { get; private set; }

        public ParameterValueAverager EncoderAccelerationAverager { get; private set; }

        public ParameterValueAverager SecondEncoderPositionAverager { get; private set; }

        public ParameterValueAverager SecondEncoderSpeedAverager { get; private set; }

        public string FaultReason { get; set; }

        public bool IsUsingAnyEncoders { get; private set; }

        public bool IsUsingBothEncoders { get; private set; }

        /// <summary>
        /// Reads false until InitialiseMain has found an IOption and stored its safety manager.
        /// </summary>
        public bool IsModuleInAlarm { get { return _safetyManager?.IsModuleInAlarm ?? false; } }

        public TabItem SelectedTab
        {
            get
            {
                return _selectedTab;
            }
            set
            {
                // The help and SelectedViewModel both depend on the tab's content, so both are
                // refreshed after the field changes.
                _selectedTab = value;
                RefreshHelp();
                RaisePropertyChanged(() => SelectedViewModel);
            }
        }

        /// <summary>
        /// Resolves the view model through the DataContext of the tab's content. It is null when no
        /// tab is selected, when the content is not a FrameworkElement, or when its DataContext is
        /// not a DiagnosticsViewModelBase.
        /// </summary>
        public DiagnosticsViewModelBase SelectedViewModel
        {
            get
            {
                DiagnosticsViewModelBase model = null;
                if (SelectedTab != null)
                {
                    var c = SelectedTab.Content as FrameworkElement;
                    if (c != null)
                    {
                        model = c.DataContext as DiagnosticsViewModelBase;
                    }
                }
                return model;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Upper clamp applied when the stored averaging size is read back in
        /// RetrieveEncoderAveragingSize.
        /// </summary>
        public const int EncoderAveragingSizeMaximum = 20;
        /// <summary>
        /// Timer period in milliseconds, and also the per-sample factor in
        /// EncoderAveragingDuration.
        /// </summary>
        private const int UpdateTimerInterval = 50;        

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Parameters already registered with the value monitor. It prevents duplicate AddMonitor
        /// calls and is the list that returned values are matched against.
        /// </summary>
        private readonly System.Collections.Generic.List<FenveZa.Parameters.IParameter> _loopParameters = new System.Collections.Generic.List<FenveZa.Parameters.IParameter>();
        /// <summary>
        /// Averagers created by CreateAndAddParameterAverager. The timer updates them, SetOnline
        /// collects their parameters, and the averaging size is pushed to them.
        /// </summary>
        private readonly System.Collections.Generic.List<DiagnosticStatisticBase> _parameterStatistics = new System.Collections.Generic.List<DiagnosticStatisticBase>();

        private TabItem _selectedTab;
        private SafetyManager _safetyManager;
        private System.Timers.Timer _statisticUpdateTimer;
        private int _averagingSize;

        /// <summary>
        /// Non-null only while SetOnline(true) has succeeded. SetOnline compares its nullness with
        /// the requested state.
        /// </summary>
        private FenveZa.Parameters.Values.IValueMonitor _valueMonitor;

        #endregion

        #region Constructor

        public DiagnosticsMainViewModel()
        {
            // Durations are in milliseconds; for example, 2 hours is 2 × 3600 × 1000 = 7200000.
            // The last entry is int.MaxValue, 2147483647 ms, which is about 24.8 days.
            TestDurations = new System.Collections.Generic.List<TestDuration>()
            {
                new TestDuration(Strings.SR.Diagnostics_TestDuration_2hours,     7200000U),
                new TestDuration(Strings.SR.Diagnostics_TestDuration_6hours,    21600000U),
                new TestDuration(Strings.SR.Diagnostics_TestDuration_12hours,   43200000U),
                new TestDuration(Strings.SR.Diagnostics_TestDuration_1day,      86400000U),
                new TestDuration(Strings.SR.Diagnostics_TestDuration_2days,    172800000U),
                new TestDuration(Strings.SR.Diagnostics_TestDuration_5days,    432000000U),
                new TestDuration(Strings.SR.Diagnostics_TestDuration_10days,   864000000U),
                new TestDuration(Strings.SR.Diagnostics_TestDuration_Maximum, int.MaxValue),
            };
            // Defaults to the eighth entry, the maximum duration.
            SelectedTestDuration = TestDurations[7];

            EnterTestModeCommand = new DelegateCommand(OnEnterTestMode);
            ExitTestModeCommand = new DelegateCommand(OnExitTestMode);
            DownloadConfigurationCommand = new DelegateCommand(OnDownloadConfiguration);

            // The timer is only created here; InitialiseMain sets its interval and handler, and
            // Dispose disposes it.
            _statisticUpdateTimer = new System.Timers.Timer();
        }

        #endregion

        #region MainViewModel implementation

        protected override void InitialiseMain()
        {
            Logger.Info("Initialising diagnostics main view model");

            // When the view device is not an IOption, nothing is subscribed and _safetyManager
            // stays null.
            var option = ViewDevice as IOption;
            if (option == null)
            {
                return;
            }

            _safetyManager = option.SafetyManager();

            _safetyManager.StateChanged += OnSafetyModeOrStateChanged;
            _safetyManager.ModeChanged += OnSafetyModeOrStateChanged;
            _safetyManager.ConfigurationSignatureChanged += OnSafetyConfigurationSignatureChanged;
            _safetyManager.AlarmStateChanged += OnAlarmStateChanged;
            _safetyManager.VerificationStateChanged += OnVerificationSignatureChanged;

            var drive = _safetyManager.SafetyOption.ParentDrive;

            // Prefers Sto01State and falls back to Dio09State when that lookup returns null.
            // Monitoring is registered with this instance as owner and released in Dispose.
            SafeTorqueOffParameter = drive.Parameter("Sto01State") ?? drive.Parameter("Dio09State");
            SafeTorqueOffParameter?.SetMonitoring(this, true);

            var setup = option.Menu("Setup");
            LastAlarmParameter = setup.Parameter("LastAlarmCode");
            LastAlarmParameter?.SetMonitoring(this, true);

            // Each averager property is null when its parameter is not visible, so consumers must
            // allow for a missing encoder value.
            EncoderPositionAverager             = CreateAndAddParameterAverager("MsfPosition");
            EncoderRelativePositionAverager     = CreateAndAddParameterAverager("MsfRelativePositionPerCycle");
            EncoderSpeedAverager                = CreateAndAddParameterAverager("MsfSpeed");
            EncoderAccelerationAverager         = CreateAndAddParameterAverager("MsfAcceleration");

            SecondEncoderPositionAverager       = CreateAndAddParameterAverager("SecondaryEncPosition");
            SecondEncoderSpeedAverager          = CreateAndAddParameterAverager("SecondaryEncSpeed");

            // Assigned after the averagers exist, so the setter passes the restored size on to
            // each of them.
            EncoderAveragingSize = RetrieveEncoderAveragingSize();

            _statisticUpdateTimer.Interval = UpdateTimerInterval;
            _statisticUpdateTimer.Elapsed += OnUpdateTimer_Elapsed;
            // AutoReset makes the timer fire repeatedly. Stop keeps it idle until UpdateViewState
            // enables it for an online module.
            _statisticUpdateTimer.AutoReset = true;
            _statisticUpdateTimer.Stop();

            UpdateViewState();

            Logger.Info("Initialised diagnostics view model");
        }

        /// <summary>
        /// No SynchronizingObject is set, so Elapsed runs on a thread-pool thread and recalculates
        /// every registered statistic there.
        /// </summary>
        private void OnUpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            foreach (DiagnosticStatisticBase statistic in _parameterStatistics)
            {
                statistic.UpdateCalculatedValue();
            }
        }

        /// <summary>
        /// Wraps the named parameter. If it is not visible, it returns null and registers nothing.
        /// Otherwise it turns on user units, adds the parameter to ViewParameters, and records the
        /// averager so the timer and the monitor setup include it.
        /// </summary>
        private ParameterValueAverager CreateAndAddParameterAverager(string parameterName)
        {
            var sfParameter = new SafetyParameter(parameterName, ViewDevice, null);
            if (!sfParameter.Visible) // Exclude missing parameters OR parameters which are hidden in current state or mode or layout
            {
                return null;
            }
            base.EnableUserUnits = true;
            this.ViewParameters.Add(sfParameter);
            var parameterAverager = new ParameterValueAverager(sfParameter);
            _parameterStatistics.Add(parameterAverager);
            return parameterAverager;
        }

        private void OnEnterTestMode()
        {
            // If project is logged in but module is not - log in to the module to allow us to enter test mode
            if (_safetyManager.IsProjectLoggedIn && !_safetyManager.IsModuleLoggedIn)
            {
                Logger.Debug("Logging in to online safety module because already logged in to offline module.");
                _safetyManager.Login(false);
            }

            if (!_safetyManager.IsModuleLoggedIn)
            {
                _safetyManager.ExecuteLoginCommand(false);
                if (!_safetyManager.IsModuleLoggedIn)
                {
                    return;
                }
            }

            // Requests test mode for the selected duration. ConfigurationFail shows the last fault
            // summary, any other result besides TestMode is reported by its name, and TestMode
            // records the expected end time.
            CommandMessageResult result = _safetyManager.EnterTestMode(true, SelectedTestDuration.Milliseconds);

            if (result == CommandMessageResult.ConfigurationFail)
            {
                string failureReason = DiagnosticDataManager.GetSummaryString(_safetyManager.GetLastFaultCode(), includeHexValue: false);

                // An empty fault summary falls back to the generic "check the configuration"
                // message instead of an empty bullet.
                if (String.IsNullOrEmpty(failureReason))
                {
                    ActivityShellMB.Error(Strings.SR.Diagnostics_FailedToEnterTestMode + " " + Strings.SR.Diagnostics_PleaseCheckTheConfiguration);
                }
                else
                {
                    ActivityShellMB.Error(Strings.SR.Diagnostics_FailedToEnterTestMode + "\r\n\r\n- " + failureReason + "\r\n\r\n" + Strings.SR.Diagnostics_PleaseCheckTheConfiguration);
                }
            }
            else if (result != CommandMessageResult.TestMode)
            {
                ActivityShellMB.Error(String.Format(Strings.SR.Diagnostics_NotEnteredTestMode, result));
            }
            else
            {
                // The end time is local time plus the duration; for example, selecting 2 hours at
                // 10:00 gives 12:00. The binding is told of both properties because their setters
                // raise nothing.
                TestEndTime = DateTime.Now + TimeSpan.FromMilliseconds(SelectedTestDuration.Milliseconds);
                TestEndTimeAvailable = true;
                RaisePropertyChanged("TestEndTime");
                RaisePropertyChanged("TestEndTimeAvailable");
            }
        }

        /// <summary>
        /// Stops MSF evaluation. The resulting safety state change reaches UpdateViewState through
        /// the StateChanged event.
        /// </summary>
        private void OnExitTestMode()
        {
            _safetyManager.ExecuteStopMSFEvaluationCommand();
        }

        private void OnDownloadConfiguration()
        {
            // Stop test mode first, if required
            if (_safetyManager.IsOperatingOrTesting)
            {
                _safetyManager.ExecuteStopMSFEvaluationCommand();
                if (_safetyManager.IsOperatingOrTesting)
                {
                    return; // Unable to stop safety module
                }
            }

            // The download command is found by name through the IoC container. Nothing happens
            // when either the command manager or the command is absent.
            var commandManager = FenveZa.Core.IoC.TryGetInstance<ICommandManager>();
            if (commandManager != null)
            {
                commandManager.GetCommandByName("Options.SafetyViews.DownloadCommand")?
                    .Execute(new CommandContext(this, _safetyManager.SafetyOption));
            }
        }

        private void OnSafetyModeOrStateChanged(object sender, EventArgs e)
        {
            UpdateViewState();
        }

        private void OnSafetyConfigurationSignatureChanged(object sender, EventArgs e)
        {
            UpdateViewState();
            // Function values are only refreshed once the configuration matches the module again.
            if (_safetyManager.IsConfigurationMatched)
            {
                FunctionDiagnostics?.Refresh();
            }
        }

        private void OnAlarmStateChanged(object o, EventArgs e)
        {
            // Alarm changes only affect the bound alarm flag and do not change the view state.
            RaisePropertyChanged("IsModuleInAlarm");
        }

        private void OnVerificationSignatureChanged(object o, EventArgs e)
        {
            UpdateViewState();
        }

        /// <summary>
        /// The state is chosen in priority order: Offline, ConfigMismatch, ConfigNotVerified,
        /// Testing, Failure, Idle. A configuration mismatch is therefore reported even while the
        /// module is testing.
        /// </summary>
        private void UpdateViewState()
        {
            if (!_safetyManager.IsOnline)
            {
                ViewState = DiagnosticViewState.Offline;
            }
            else
            {
                bool verificationSuccessful;
                // The verification flag is stored as text with a default of "False". Text that
                // fails to parse leaves it false, which gives ConfigNotVerified.
                bool.TryParse(_safetyManager.SafetyOption.GetPropertyValue("Safety.VerificationSuccessful", bool.FalseString), out verificationSuccessful);

                if (!_safetyManager.IsConfigurationMatched)
                {
                    ViewState = DiagnosticViewState.ConfigMismatch;
                }
                else if (!verificationSuccessful)
                {
                    ViewState = DiagnosticViewState.ConfigNotVerified;
                }
                else if (_safetyManager.SafetyState == SafetyState.TestingWithCommsOn ||
                        _safetyManager.SafetyState == SafetyState.TestingWithCommsOff)
                {
                    // The function diagnostics view model is created the first time Testing is
                    // reached and reused after that, until Dispose.
                    if (FunctionDiagnostics == null)
                    {
                        FunctionDiagnostics = new FunctionValuesViewModel();
                        FunctionDiagnostics.Initialise(this);
                        RaisePropertyChanged("FunctionDiagnostics");
                    }

                    RefreshIsUsingEncoders();
                    ViewState = DiagnosticViewState.Testing;
                }
                else if (_safetyManager.SafetyState == SafetyState.Failure)
                {
                    ViewState = DiagnosticViewState.Failure;
                    // The fault summary is refreshed each time Failure is entered, for display
                    // alongside that state.
                    FaultReason = DiagnosticDataManager.GetSummaryString(_safetyManager.GetLastFaultCode(), includeHexValue: false);
                    RaisePropertyChanged("FaultReason");
                }
                else
                {
                    ViewState = DiagnosticViewState.Idle;
                }
            }

            // The value monitor runs only in Testing, but the statistics timer runs in every
            // online state.
            SetOnline(ViewState == DiagnosticViewState.Testing);
            FunctionDiagnostics?.SetOnline(ViewState == DiagnosticViewState.Testing);
            _statisticUpdateTimer.Enabled = !(ViewState == DiagnosticViewState.Offline);

            RaisePropertyChanged("ViewState");
        }

        /// <summary>
        /// An encoder counts as used when its speed feedback parameter is greater than zero. For
        /// example, with values 1 and 0, any is true and both is false.
        /// </summary>
        private void RefreshIsUsingEncoders()
        {
            var p1En = _safetyManager.SafetyOption.Parameter("S1SafeSpeedFb");
            var p2En = _safetyManager.SafetyOption.Parameter("S2SafeSpeedFb");
            bool e1 = p1En.Value.AsInt > 0;
            bool e2 = p2En.Value.AsInt > 0;

            IsUsingAnyEncoders = (e1 || e2);
            RaisePropertyChanged("IsUsingAnyEncoders");

            IsUsingBothEncoders = (e1 && e2);
            RaisePropertyChanged("IsUsingBothEncoders");
        }

        private void RefreshHelp()
        {
            var viewModel = SelectedViewModel;
            if (viewModel != null)
            {
                viewModel.RefreshHelp();
            }
        }

        /// <summary>
        /// In the normal case, the YesNoCancel dialog defaults to Cancel. Cancel keeps the view
        /// open, No exits test mode before closing, and Yes closes without exiting test mode.
        /// </summary>
        public override void OnViewClosing(FenveZa.Services.UI.Views.ViewClosingEventArgs args)
        {
            if (ViewState == DiagnosticViewState.Testing)
            {
                MessageBoxResult result;

                if (_safetyManager.ParentDrive.ConfigurationState != FenveZa.Devices.ConfigurationState.EepromResetRequired)
                {
                    var dialog = new MessageBox(
                        Strings.SR.TestModeCloseDialogText,
                        string.Empty,
                        MessageBoxButton.YesNoCancel,
                        MessageBoxImage.Question,
                        MessageBoxResult.Cancel)
                    {
                        YesButtonText = Strings.SR.TestModeCloseDialogYesText,
                        NoButtonText =  Strings.SR.TextModeCloseDialogNoText,
                        Owner = Application.Current.MainWindow,
                    };

                    result = dialog.Show();
                    // The drive can switch to EepromResetRequired while the dialog is open. In
                    // that case any answer except Cancel ends the method without acting on the
                    // result.
                    if (_safetyManager.ParentDrive.ConfigurationState == FenveZa.Devices.ConfigurationState.EepromResetRequired &&
                        result != MessageBoxResult.Cancel)
                    {
                        // If a reset is requested we cannot assume that MainWindow is the owner
                        // so it cannot be used as an "owner" of next Message Box.
                        return;
                    }
                    switch (result)
                    {
                        case MessageBoxResult.Cancel:
                            args.Cancel = true;
                            break;
                        case MessageBoxResult.No:
                            ExitTestModeCommand.Execute(this);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // When an EEPROM reset is required, only Yes lets the view close; No or Cancel
                    // keep it open.
                    var dialog = new MessageBox(
                        Strings.SR.TestMode_ClosingWithCommsFailure,
                        string.Empty,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question,
                        MessageBoxResult.No)
                    {
                        YesButtonText = Strings.SR.TestMode_ClosingwithCommsFailureYesText,
                        NoButtonText = Strings.SR.TestMode_ClosingwithCommsFailureNoText,
                        Owner = Application.Current.MainWindow,
                    };

                    result = dialog.Show();

                    if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel)
                    {
                        args.Cancel = true;
                    }
                }
            }
        }

        public override void OnOnlineStateChanged(bool isOnline)
        {
            // Online state changes go through the same state derivation as the safety events.
            UpdateViewState();
        }

        /// <summary>
        /// Cleanup runs in this order: the function view model first, then the event handlers, the
        /// monitoring registrations, the value monitor and the averaging-size save, then the timer,
        /// and finally every statistic before the base class.
        /// </summary>
        public override void Dispose()
        {
            if (FunctionDiagnostics != null)
            {
                FunctionDiagnostics.Dispose();
            }
            _safetyManager.ModeChanged -= OnSafetyModeOrStateChanged;
            _safetyManager.StateChanged -= OnSafetyModeOrStateChanged;
            _safetyManager.ConfigurationSignatureChanged -= OnSafetyConfigurationSignatureChanged;
            _safetyManager.AlarmStateChanged -= OnAlarmStateChanged;
            _safetyManager.VerificationStateChanged -= OnVerificationSignatureChanged;

            SafeTorqueOffParameter?.SetMonitoring(this, false);
            LastAlarmParameter?.SetMonitoring(this, false);
            TerminateMonitor();

            SaveEncoderAveragingSize();

            _statisticUpdateTimer.Elapsed -= OnUpdateTimer_Elapsed;
            _statisticUpdateTimer.Dispose();

            foreach (DiagnosticStatisticBase statistic in _parameterStatistics)
            {
                statistic.Dispose();
            }

            base.Dispose();
        }

        private bool InitialiseMonitor()
        {
            // The monitor is obtained only when the safety option's value provider is a comms
            // provider. Otherwise _valueMonitor stays null and the method returns false.
            var commsValueProvider = ((FenveZa.Devices.IDevice)_safetyManager.SafetyOption)?.ValueProvider as FenveZa.Parameters.Values.ICommsValueProvider;
            if (commsValueProvider != null)
            {
                Logger.Debug("Initialising value monitor for diagnostics.");
                _valueMonitor = commsValueProvider.GetMonitor(this);
                _valueMonitor.ParameterValueReturn += OnValueMonitor_ParameterValueReturn;
                // fo now, we always start monitoring even if there are no parameters to monitor
                _valueMonitor.Start();
            }
            return (_valueMonitor != null);
        }

        private void SetOnline(bool online)
        {
            // Nothing is done when the monitor's existence already matches the requested state, so
            // repeated calls are cheap.
            if (online == (_valueMonitor != null))
            {
                return;
            }

            if (!online)
            {
                TerminateMonitor();
            }
            else
            {
                // Try to initialise changes are that IsEnabled is set before valueProvider is initialised
                if (InitialiseMonitor())
                {
                    // Going online clears both the monitor and the loop list and then re-registers
                    // from scratch.
                    _valueMonitor.Clear();
                    _loopParameters.Clear();

                    // Distinct makes a parameter shared by several statistics register only once.
                    foreach (FenveZa.Parameters.IParameter parameter in _parameterStatistics.SelectMany(statistic => statistic.Parameters).Distinct())
                    {
                        AddParameterMonitor(parameter);
                    }
                }
            }
        }

        private void AddParameterMonitor(FenveZa.Parameters.IParameter p)
        {
            if (_valueMonitor != null && !_loopParameters.Contains(p))
            {
                Logger.Debug("Adding parameter {0} to data loop", p.Identifier);
                _valueMonitor.AddMonitor(p.MenuNumber, p.ParamNumber, 0);
                _loopParameters.Add(p);
            }
        }

        /// <summary>
        /// Writes the returned value into every looped parameter whose menu and parameter numbers
        /// match. Values for parameters that are not in the list are ignored.
        /// </summary>
        private void OnValueMonitor_ParameterValueReturn(int menuNumber, int parameterNumber, FenveZa.Parameters.Values.PValue value)
        {
            foreach (FenveZa.Parameters.IParameter parameter in _loopParameters)
            {
                if (parameter.MenuNumber == menuNumber && parameter.Number == parameterNumber)
                {
                    parameter.Value = value;
                }
            }
        }

        /// <summary>
        /// The handler is detached before disposal, and the field is set back to null so that
        /// SetOnline sees the monitor as stopped.
        /// </summary>
        private void TerminateMonitor()
        {
            if (_valueMonitor != null)
            {
                Logger.Debug("Terminating value monitor for diagnostics.");
                _valueMonitor.ParameterValueReturn -= OnValueMonitor_ParameterValueReturn;
                _valueMonitor.Dispose();
                _valueMonitor = null;
            }
        }

        /// <summary>
        /// Clamps the stored size to 1–20. For example, "0" becomes 1, "35" becomes 20, "7" stays
        /// 7, and missing or unparsable text gives 1. Without an IOption, the result is 1.
        /// </summary>
        private int RetrieveEncoderAveragingSize()
        {
            int returnAveragingSize = 1;

            var option = ViewDevice as IOption;
            if (option != null)
            {
                int averagingSizeFromDisk;
                if (int.TryParse(option.GetPropertyValue("Safety.EncoderAveragingSize", string.Empty), out averagingSizeFromDisk))
                {
                    Logger.Debug($"Retrieved encoder averaging size {averagingSizeFromDisk} from disk.");
                    if (averagingSizeFromDisk < 1)
                    {
                        Logger.Debug($"Changing encoder averaging size {averagingSizeFromDisk} to minimum value of 1.");
                        returnAveragingSize = 1;
                    }
                    else if (averagingSizeFromDisk > EncoderAveragingSizeMaximum)
                    {
                        Logger.Debug($"Changing encoder averaging size {averagingSizeFromDisk} to maximum value of {EncoderAveragingSizeMaximum}.");
                        returnAveragingSize = EncoderAveragingSizeMaximum;
                    }
                    else
                    {
                        returnAveragingSize = averagingSizeFromDisk;
                    }
                }
                else
                {
                    Logger.Debug("Using default value 1 for encoder averaging size.");
                }
            }
            return returnAveragingSize;
        }

        private void SaveEncoderAveragingSize()
        {
            var option = ViewDevice as IOption;
            if (option != null)
            {
                Logger.Debug($"Saving encoder averaging size {EncoderAveragingSize} to disk.");
                // Saved as text under the same key that RetrieveEncoderAveragingSize reads on the
                // next initialisation.
                option.SetProperty("Safety.EncoderAveragingSize", EncoderAveragingSize.ToString(), true);
            }
        }

        #endregion

        #region Encoder Statistic settings

        /// <summary>
        /// Reads true for any size above 1. Setting it to true resets the size to 2, even from a
        /// larger value, and setting it to false gives 1.
        /// </summary>
        public bool IsUsingEncoderAveraging
        {
            get
            {
                return EncoderAveragingSize > 1;
            }
            set
            {
                if (value)
                {
                    EncoderAveragingSize = 2;
                }
                else
                {
                    EncoderAveragingSize = 1;
                }
            }
        }

        public int EncoderAveragingSize
        {
            get { return _averagingSize; }
            set
            {
                // Only a real change raises the dependent properties and pushes the new size to
                // every averager.
                if (_averagingSize != value)
                {
                    Logger.Trace($"Changing encoder averaging size from {_averagingSize} to {value}.");
                    _averagingSize = value;
                    RaisePropertyChanged("EncoderAveragingSize");
                    RaisePropertyChanged("IsUsingEncoderAveraging");
                    RaisePropertyChanged("EncoderAveragingDuration");
                    foreach (ParameterValueAverager averager in _parameterStatistics.OfType<ParameterValueAverager>())
                    {
                        averager.AveragingSize = value;
                    }
                }
            }
        }

        public int EncoderAveragingDuration
        {
            // For example, a size of 20 × 50 ms gives a 1000 ms averaging window.
            get { return EncoderAveragingSize * UpdateTimerInterval; }
        }

        public struct TestDuration
        {
            public TestDuration(string text, uint ms)
            {
                Text = text;
                Milliseconds = ms;
            }

            public uint Milliseconds;
            public string Text;

            /// <summary>
            /// The label is returned so that a list bound to TestDurations shows the localised
            /// text.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }
        }

        #endregion
    }
}
