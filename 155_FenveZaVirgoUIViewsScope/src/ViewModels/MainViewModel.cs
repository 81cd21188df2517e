/*
 * Runs a live scope view for an attached drive. It registers the drive parameters for arm,
 * trigger, data-not-ready and saving data, creates child view-models on first access, and turns
 * the start and stop commands into parameter writes that arm the drive's capture. When
 * data-not-ready reads 0, either at start-up or while logging is in progress, it makes a fresh
 * LoggerFileData for "/scope/00" and runs the injected upload command. That command's completion
 * handler refreshes the chart, recomputes the timebase from the first non-empty trace and resets
 * the state. ResetToInitialStatus and StartLogging read the parameter fields that AddParameters
 * sets, so InitialiseMain must run before them.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Transfer;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;
using FenveZa.Virgo.UI.Views.Scope.Common;
using FenveZa.Virgo.UI.Views.Scope.Commands;
using FenveZa.Virgo.UI.Views.Scope.Parameters;
using FenveZa.Virgo.UI.Views.Scope.Strings;
using FenveZa.Virgo.UI.Views.Scope.Utilities;
using NLog;

namespace FenveZa.Virgo.UI.Views.Scope.ViewModels
{
    /// <summary>
    /// NonShared makes the MEF container create a separate instance for each import, so each view
    /// gets its own parameters, flags and child view-models.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.GT8.Scope"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class MainViewModel : LiveMainViewModel
    {
        #region Private Fields - to be removed when free

        /// <summary>
        /// Must be filled by MEF before InitialiseMain calls PopulateDeviceCommands, which indexes
        /// its Commands collection directly.
        /// </summary>
        [Import]
        private ICommandManager _commandManager = null;

        /// <summary>
        /// Optional: every use is null-checked, so without it reset requests are still recorded in
        /// _isResetNeeded but no reset runs.
        /// </summary>
        [Import]
        private DeviceResetter _deviceResetter = null;

        /// <summary>
        /// The command context for the upload command
        /// </summary>
        private CommandContext _uploadCommandContext = null;

        /// <summary>
        /// The channel manager - the tool for managing all the "channels" or traces
        /// </summary>
        private ChannelManagerViewModel _channelManager = null;

        /// <summary>
        /// The measurements manager - the model supporting display of calculations over ranges of tog data
        /// </summary>
        private ChannelsMeasurementsViewModel _channelsMeasurementsManager = null;

        /// <summary>
        /// This property is backed by a trigger setup view-model
        /// </summary>
        private TriggerSetupViewModel _triggerSetup = null;

        /// <summary>
        /// This property is backed by a timebase setup view-model
        /// </summary>
        private TimebaseSetupViewModel _timebaseSetup = null;

        /// <summary>
        /// This property is backed by a NV media card setup view-model
        /// </summary>
        private NVMediaCardSetupViewModel _nvMediaCardSetup = null;

        /// <summary>
        /// This property exposes a model which acts as a wrapper for the renderer which displays traces.
        /// </summary>
        private ChartViewModel _chart = null;

        /// <summary>
        /// Created on first access of ExportManager and then initialised in InitialiseMain after
        /// the status reset.
        /// </summary>
        private ExportManagerViewModel _exportManager = null;

        private LoadDataViewModel _loadDataManager = null;

        /// <summary>
        /// Created in InitialiseMain and restores saved settings after the child setups are
        /// initialised but before ResetToInitialStatus.
        /// </summary>
        private UserSettingsManager _userSettingsManager = null;

        #endregion

        #region Private Fields

        /// <summary>
        /// Upload progress taken from the ProgressChanged event; ResetToInitialStatus returns it to
        /// 0.
        /// </summary>
        private int _progressValue;
        /// <summary>
        /// True from the moment FileUploadCommand starts a transfer until the completion handler
        /// resets it; while true, CanStopLogging returns false.
        /// </summary>
        private bool _loadingData;

        /// <summary>
        /// Set only after the arm parameter reads back 1 in StartLogging; the data-not-ready
        /// handler does nothing unless this is true.
        /// </summary>
        private bool _loggingInProgress;
        private bool _isDeviceOnline;
        /// <summary>
        /// Holds the result of NVMediaCardSetup.Initialise, which is false when the auto-save mode
        /// parameter has both menu and parameter number 0.
        /// </summary>
        private bool _isDeviceNotAlliance;

        private ICommand _startLoggerCommand = null;
        private ICommand _stopLoggerCommand = null;
        private ICommand _fileUploadCommand = null;
        private ICommand _importCommand = null;

        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Cleared whenever the device goes offline or the NV media card flag becomes false.
        /// </summary>
        private string _loggerStatusMessage = string.Empty;
        /// <summary>
        /// Set once in InitialiseMain and exposed read-only through InitialUserPath.
        /// </summary>
        private string _initialUserPath;
        private LoggerFileData _scopeFileData;
        /// <summary>
        /// Set by StartLogging in manual trigger mode while data-not-ready is not yet 1; while set,
        /// a 0 reading does not start an upload and a non-zero reading fires the trigger.
        /// </summary>
        private bool _isManualTriggerWaitingForDataNotReady;
        /// <summary>
        /// Raised by DeviceResetNeeded from the channel, trigger or timebase setup and consumed at
        /// most once per StartLogging.
        /// </summary>
        private bool _isResetNeeded = false;

        /// <summary>
        /// Created in AddParameters; value-change handlers are attached only when AddValidParameter
        /// accepts the parameter.
        /// </summary>
        private IToolParameter _armParameter;
        private IToolParameter _triggerParameter;
        private IToolParameter _savingDataParameter;
        private IToolParameter _dataNotReadyParameter;
        #endregion

        #region Constructors

        /// <summary>
        /// MEF sets field imports after construction, so setup that needs _commandManager or
        /// _deviceResetter happens in InitialiseMain instead.
        /// </summary>
        public MainViewModel()
        {
        }

        #endregion

        #region Public Properties

        public ChannelManagerViewModel ChannelManager
        {
            get
            {
                // Created on first access; ChannelsMeasurementsManager wraps this same instance,
                // and InitialiseMain later calls Initialise on it.
                return _channelManager ?? (_channelManager = new ChannelManagerViewModel());
            }
        }

        public ChannelsMeasurementsViewModel ChannelsMeasurementsManager
        {
            get
            {
                // Reading ChannelManager here forces the channel manager to exist first, so both
                // share one set of channels.
                return _channelsMeasurementsManager ?? (_channelsMeasurementsManager = new ChannelsMeasurementsViewModel(ChannelManager));
            }
        }

        /// <summary>
        /// Gets the view model for the arm controls
        /// </summary>
        public TriggerSetupViewModel TriggerSetup
        {
            get
            {
                return _triggerSetup ?? (_triggerSetup = new TriggerSetupViewModel());
            }
        }

        /// <summary>
        /// Gets the view model for the timebase display controls
        /// </summary>
        public TimebaseSetupViewModel TimebaseSetup
        {
            get
            {
                return _timebaseSetup ?? (_timebaseSetup = new TimebaseSetupViewModel());
            }
        }

        /// <summary>
        /// Gets the view model for the NV media card related functionality
        /// </summary>
        public NVMediaCardSetupViewModel NVMediaCardSetup
        {
            get
            {
                return _nvMediaCardSetup ?? (_nvMediaCardSetup = new NVMediaCardSetupViewModel());
            }
        }

        /// <summary>
        /// Gets a model which acts as a wrapper for the renderer which displays traces.
        /// </summary>
        public ChartViewModel Chart
        {
            get
            {
                // Receives this view-model so the chart can reach the device data; RefreshData and
                // ClearTheData are called from the upload paths below.
                return _chart ?? (_chart = new ChartViewModel(this));
            }
        }

        public ExportManagerViewModel ExportManager
        {
            get
            {
                return _exportManager ?? (_exportManager = new ExportManagerViewModel(this));
            }
        }

        public LoadDataViewModel LoadDataManager
        {
            get
            {
                return _loadDataManager ?? (_loadDataManager = new LoadDataViewModel(this));
            }
        }

        public ICommand ImportCommand
        {
            get
            {
                return _importCommand ?? (_importCommand = new DelegateCommand(() => { }));
            }
        }

        public ICommand StartLoggingCommand
        {
            get
            {
                // CanStartLogging is re-evaluated when WPF re-queries commands, which the upload
                // paths force through InvalidateRequerySuggested.
                return _startLoggerCommand ?? (_startLoggerCommand = new DelegateCommand(StartLogging, CanStartLogging));
            }
        }

        public ICommand StopLoggingCommand
        {
            get
            {
                return _stopLoggerCommand ?? (_stopLoggerCommand = new DelegateCommand(StopLogging, CanStopLogging));
            }
        }

        public ICommand FileUploadCommand
        {
            get
            {
                // Built once; the lambda does nothing until PopulateDeviceCommands has found the
                // upload command and created its context.
                if (_fileUploadCommand == null)
                {
                    _fileUploadCommand = new DelegateCommand(
                        () =>
                        {
                            if (UploadCommand != null && _uploadCommandContext != null)
                            {
                                Chart.ChartTitle = SR.SR_Live;
                                // Setting LoadingData makes CanStopLogging false until the
                                // completion handler calls ResetToInitialStatus.
                                LoadingData = true;
                                LoggerStatusMessage = SR.StatusMessage_AcquiringData;

                                Logger.Info(SR.TransferInProgress);
                                // The context's Parameter is the current ScopeFileData, because
                                // the ScopeFileData setter pushes each new instance into the
                                // context.
                                UploadCommand.Execute(_uploadCommandContext);
                                // Forces WPF to re-run CanExecute so the stop command reflects the
                                // new LoadingData value at once.
                                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                            }
                        });
                }

                return _fileUploadCommand;
            }
        }

        /// <summary>
        /// Set in PopulateDeviceCommands and cast there to UploadScopeFileCommand to hook its
        /// completion and progress events.
        /// </summary>
        public Command UploadCommand { get; private set; }

        #endregion

        #region Public Properties - for exposure to the xaml

        public bool IsDeviceOnline
        {
            get
            {
                return _isDeviceOnline;
            }
            set
            {
                _isDeviceOnline = value;

                // Going offline clears the status text; going online leaves it to be set by the
                // next ResetToInitialStatus or logging step.
                if (!value)
                {
                    LoggerStatusMessage = string.Empty;
                }
                
                RaisePropertyChanged(() => IsDeviceOnline);
            }
        }

        public bool IsDeviceNotAlliance
        {
            get
            {
                return _isDeviceNotAlliance;
            }
            set
            {
                _isDeviceNotAlliance = value;

                // A false value, as returned when auto-save is unavailable, clears the status text
                // in the same way as going offline.
                if (!value)
                {
                    LoggerStatusMessage = string.Empty;
                }

                RaisePropertyChanged(() => IsDeviceNotAlliance);
            }
        }

        public bool LoggingInProgress
        {
            get
            {
                return _loggingInProgress;
            }
            // Only this class changes logging state, in StartLogging and ResetToInitialStatus.
            private set
            {
                _loggingInProgress = value;
                RaisePropertyChanged(() => LoggingInProgress);
            }
        }

        public LoggerFileData ScopeFileData
        {
            get
            {
                return _scopeFileData;
            }
            set
            {
                // Repush the UploadCommandContext to make it reflect the correct file data [Dirty Fix]
                _scopeFileData = null;
                _scopeFileData = value;
                // The context exists only after PopulateDeviceCommands; that method assigns
                // ScopeFileData first and then builds the context from it, so both start out in
                // step.
                if (_uploadCommandContext != null)
                {
                    _uploadCommandContext.Parameter = _scopeFileData;
                }
            }
        }

        public int ProgressValue
        {
            get
            {
                return _progressValue;
            }
            set
            {
                // No equality check, so every assignment raises PropertyChanged, including
                // repeated progress values.
                _progressValue = value;
                RaisePropertyChanged(() => ProgressValue);
            }
        }

        public bool LoadingData
        {
            get
            {
                return _loadingData;
            }
            set
            {
                _loadingData = value;
                RaisePropertyChanged(() => LoadingData);
            }
        }

        public string LoggerStatusMessage
        {
            get
            {
                return _loggerStatusMessage;
            }
            set
            {
                _loggerStatusMessage = value;
                RaisePropertyChanged(() => LoggerStatusMessage);
            }
        }

        public string InitialUserPath
        {
            get
            {
                return _initialUserPath;
            }
        }

        #endregion

        #region Initialisation

        protected override void InitialiseMain()
        {
            // InitialiseMain runs the setup in an order that matters: parameters before the child
            // setups and the status reset, and device commands last.
            _initialUserPath = Helpers.GetApplicationFolderPath();

            // Any online state other than Normal, or a missing device, counts as offline; the
            // handler below keeps the flag current afterwards.
            IsDeviceOnline = this.ViewDevice != null && this.ViewDevice.OnlineState == OnlineState.Normal;
            if (this.ViewDevice != null)
            {
                this.ViewDevice.OnlineStateChanged += (sender, state) => IsDeviceOnline = (state == OnlineState.Normal);
            }

            // Must precede ResetToInitialStatus further down, which reads and writes _armParameter
            // and _triggerParameter.
            AddParameters();

            ChannelManager.Initialise(this);
            TriggerSetup.Initialise(this);
            TimebaseSetup.Initialise(this);
            // The NV media card setup registers its own parameters through this view-model and
            // reports whether auto-save exists.
            IsDeviceNotAlliance = NVMediaCardSetup.Initialise(this);

            // Keeps Chart.HasTraceMarksEnabled in step with the timebase setup's
            // TraceMarksEnabled.
            TimebaseSetup.PropertyChanged += OnTimebaseSetup_PropertyChanged;

            _userSettingsManager = new UserSettingsManager(this);
            _userSettingsManager.RestoreSettings();

            // Clears any arm or trigger value left on the drive and sets the ready message when
            // online.
            ResetToInitialStatus();

            ExportManager.Initialise(this);

            if (_deviceResetter != null)
            {
                _deviceResetter.Initialise(this.ViewDevice);
            }

            LoadDataManager.Initialise();

            // Runs last, so UploadCommand stays null and FileUploadCommand does nothing until
            // here.
            PopulateDeviceCommands();
        }

        protected override void OnViewData_RequestValuesComplete()
        {
            // The base handling runs first, so parameter values have been requested before
            // channels are hooked and initial data is read.
            base.OnViewData_RequestValuesComplete();

            foreach (var channel in this.ChannelManager.Channels)
            {
                // Each change of a channel's trace source recomputes the capture buffer size
                // through the timebase setup.
                channel.TraceSourceParameterWrapper.PointerParameter.ParameterValueChanged += OnTraceSourceParameterParameterValueChanged;
            }

            // A reset requested by any of the three setups is only flagged here and runs at the
            // next StartLogging.
            this.ChannelManager.DeviceResetNeeded += OnChildSetupDeviceResetNeeded;
            this.TriggerSetup.DeviceResetNeeded += OnChildSetupDeviceResetNeeded;
            this.TimebaseSetup.DeviceResetNeeded += OnChildSetupDeviceResetNeeded;

            // May start an upload at once if the drive already holds captured data.
            LoadInitialData();
        }

        private void AddParameters()
        {
            // Only the arm and data-not-ready parameters get value-change handlers; trigger and
            // saving data are read or written on demand.
            this._armParameter = new LiveScopeParameter("ScopeArm", this.ViewDevice);
            if (this.AddValidParameter(this._armParameter))
            {
                this._armParameter.ParameterValueChanged += this.OnArmParameterParameterValueChanged;
            }

            this._triggerParameter = new LiveScopeParameter("ScopeTrigger", this.ViewDevice);
            this.AddValidParameter(this._triggerParameter);

            this._dataNotReadyParameter = new LiveScopeParameter("ScopeDataNotReady", this.ViewDevice);
            if (this.AddValidParameter(this._dataNotReadyParameter))
            {
                this._dataNotReadyParameter.ParameterValueChanged += this.OnDataNotReadyParameterParameterValueChanged;
            }

            this._savingDataParameter = new LiveScopeParameter("ScopeSavingData", this.ViewDevice);
            this.AddValidParameter(this._savingDataParameter);
        }

        private void PopulateDeviceCommands()
        {
            // If no command is found, the else branch below logs an error and the upload paths
            // stay inactive.
            this.UploadCommand = _commandManager.Commands["UploadScopeFileCommand"];
            if (this.UploadCommand != null)
            {
                this.ScopeFileData = new LoggerFileData(this.ViewDevice);

                // Binds this view-model and the file data; the ScopeFileData setter later replaces
                // Parameter when new file data is made.
                this._uploadCommandContext = new CommandContext(this, this.ScopeFileData);

                ((UploadScopeFileCommand)this.UploadCommand).ExecuteCompleted += (sender, e) =>
                {
                    // Any status other than DataExtracted shows the file data's message and makes
                    // ResetToInitialStatus keep it for 3 seconds.
                    bool errorDetected = false;
                    if (this.ScopeFileData.Status != LoggerFileDataStatus.DataExtracted)
                    {
                        Logger.Info(this.ScopeFileData.LoggerFileDataStatusMessage);
                        this.LoggerStatusMessage = this.ScopeFileData.LoggerFileDataStatusMessage;
                        errorDetected = true;
                    }

                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();

                    // Refreshes the chart even after an error, so it shows whatever the file data
                    // now holds.
                    this.Chart.RefreshData();

                    // Recompute timebase correct only if hoping to get access to any trace.
                    int samplesLength = 0;
                    // Traces 1 to 4 are tried in order and the first non-null trace with a
                    // non-zero count wins; for example, Trace1 null and Trace2 with 1000 values
                    // gives Recompute(1000). If all are null or empty, the timebase is left
                    // unchanged.
                    if (samplesLength == 0 && this.ScopeFileData != null && this.ScopeFileData.DataValuesTrace1 != null)
                    {
                        samplesLength = this.ScopeFileData.DataValuesTrace1.Count;
                    }
                    if (samplesLength == 0 && this.ScopeFileData != null && this.ScopeFileData.DataValuesTrace2 != null)
                    {
                        samplesLength = this.ScopeFileData.DataValuesTrace2.Count;
                    }
                    if (samplesLength == 0 && this.ScopeFileData != null && this.ScopeFileData.DataValuesTrace3 != null)
                    {
                        samplesLength = this.ScopeFileData.DataValuesTrace3.Count;
                    }
                    if (samplesLength == 0 && this.ScopeFileData != null && this.ScopeFileData.DataValuesTrace4 != null)
                    {
                        samplesLength = this.ScopeFileData.DataValuesTrace4.Count;
                    }
                    if (samplesLength > 0)
                    {
                        this.TimebaseSetup.Recompute(samplesLength);
                    }
                    // Ends the transfer cycle: progress 0, LoadingData and LoggingInProgress
                    // false, arm and trigger written back to 0.
                    ResetToInitialStatus(errorDetected);
                };

                ((UploadScopeFileCommand)this.UploadCommand).ProgressChanged += (sender, e) =>
                {
                    this.ProgressValue = e.Progress;
                    // At 100 or more, the transfer itself is done and the status switches to the
                    // reading step.
                    if (e.Progress >= 100)
                    {
                        this.LoggerStatusMessage = SR.StatusMessage_ReadingData;
                    }
                };
            }
            else
            {
                // Without the command, FileUploadCommand and the automatic uploads do nothing;
                // only this log entry records it.
                Logger.Error(SR.ErrorMessage_UploadCommand);
            }
        }

        #endregion

        #region Private Methods

        private void StartLogging()
        {
            try
            {
                // The mode is forced to value 1 before arming when it holds 2, or when the trigger
                // is manual and the mode is not already 1; NVMediaCardSetup.Initialise also
                // replaces 2 with 1 at start-up.
                if (NVMediaCardSetup.ModeParameter.Value == (PValue)2 ||
                        (TriggerSetup.IsTriggerManual && NVMediaCardSetup.ModeParameter.Value != (PValue)1))
                {
                    this.NVMediaCardSetup.ModeParameter.SetValue((PValue)1);
                }
                // A pending reset runs before the buffer size is computed and is cleared, so it
                // happens once per request.
                if (_deviceResetter != null && _isResetNeeded)
                {
                    _deviceResetter.Execute();
                    _isResetNeeded = false;
                }

                // The buffer size is recomputed on every start, because channel or timebase
                // settings may have changed.
                TimebaseSetup.ComputeBufferSize(this);

                // Leaves the trigger at 0 before arming; the manual trigger further down then
                // writes 1.
                if (this._triggerParameter.Value.AsInt != 0)
                {
                    this._triggerParameter.Value = (PValue)0;
                }

                // Try to arm it up to 5 times if unsuccessfull
                int countLoopGuard = 5;
                // While data-not-ready reads 0, arm is pulsed 1 then 0, up to 5 times. Each pass
                // sleeps 400 ms on the thread running the command, so the worst case is 2 s, and
                // the loop exits as soon as data-not-ready reads non-zero.
                while (this._dataNotReadyParameter.GetValue().AsInt == 0 && countLoopGuard > 0)
                {
                    this._armParameter.SetValue((PValue)1);
                    System.Threading.Thread.Sleep(200);
                    this._armParameter.SetValue((PValue)0);
                    System.Threading.Thread.Sleep(200);
                    countLoopGuard--;
                }
                // After the pulses arm ends at 0, so it is set to 1 here, with 200 ms for the
                // drive to respond.
                if (this._armParameter.GetValue().AsInt != 1)
                {
                    this._armParameter.SetValue((PValue)1);
                    System.Threading.Thread.Sleep(200);
                }

                // See if arm was successfull. If not it's possible that the data is empty due to a trigger generating immediate data in the buffer.
                if (this._armParameter.Value.AsInt == 1)
                {
                    // Logging state is entered only when arm reads back 1, which enables the
                    // data-not-ready handler.
                    this.LoggingInProgress = true;
                    if (TriggerSetup.IsTriggerManual)
                    {
                        LoggerStatusMessage = SR.StatusMessage_WaitingForData;
                        // In manual mode the trigger is written either at once below or later by
                        // the data-not-ready handler, once that parameter turns non-zero.
                        _isManualTriggerWaitingForDataNotReady = true;

                        // Try manual trigger right away in case there are RMS and datanot ready is true.
                        if (this._dataNotReadyParameter.Value.AsInt == 1)
                        {
                            _isManualTriggerWaitingForDataNotReady = false;
                            this._triggerParameter.SetValue((PValue)1);
                            System.Threading.Thread.Sleep(200);
                        }
                    }
                    else
                    {
                        LoggerStatusMessage = SR.StatusMessage_WaitingForTrigger;
                    }
                }
                else
                {
                    // Arm did not read back 1, so the whole state is reset and no logging starts.
                    ResetToInitialStatus();
                }
            }
            catch (Exception e)
            {
                // Exceptions from parameter access are logged with their text and not passed on to
                // the command.
                Logger.Error(SR.ErrorMessage_ArmCommandExecution, e.ToString());
            }
        }

        private void StopLogging()
        {
            try
            {
                // Stopping is the same as a reset: flags cleared, arm and trigger written to 0,
                // status restored.
                ResetToInitialStatus();

            }
            catch (Exception e)
            {
                Logger.Error(SR.ErrorMessage_ArmCommandExecution, e.ToString());
            }
        }

        private bool CanStartLogging()
        {
            // Start is enabled only when at least one channel has a source parameter allocated.
            return ChannelManager.AreAnySourceParametersAllocated();
        }

        private bool CanStopLogging()
        {
            // Stop is disabled while an upload is running, so a transfer cannot be interrupted
            // from the view.
            return !LoadingData; 
        }

        private void LoadInitialData()
        {
            // Uploads existing capture data at start-up only when online, with the parameter
            // created and data-not-ready reading 0.
            if (IsDeviceOnline && this._dataNotReadyParameter != null && this._dataNotReadyParameter.GetValue().AsInt == 0)
            {
                Logger.Info("Loading initial data");
                Chart.ClearTheData();
                ScopeFileData = new LoggerFileData(this.ViewDevice);
                ScopeFileData.DriveFilePath = "/scope/00";
                // The command's lambda ignores its argument, so null is passed.
                FileUploadCommand.Execute(null);
            }
        }

        #endregion

        #region Private Methods - for Attached Drive Interactions

        /// <summary>
        /// While logging, a 0 value starts an upload unless a manual trigger is still pending; a
        /// non-zero value with a pending manual trigger clears that flag and writes the trigger,
        /// but only if arm is 1.
        /// </summary>
        private void OnDataNotReadyParameterParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            if (LoggingInProgress)
            {
                if (this._dataNotReadyParameter.Value.AsInt == 0)
                {
                    if (!_isManualTriggerWaitingForDataNotReady)
                    {
                        Chart.ClearTheData();
                        ScopeFileData = new LoggerFileData(this.ViewDevice);
                        ScopeFileData.DriveFilePath = "/scope/00";
                        FileUploadCommand.Execute(null);
                    }
                }
                else
                {
                    if (_isManualTriggerWaitingForDataNotReady)
                    {
                        _isManualTriggerWaitingForDataNotReady = false;
                        if (this._armParameter.Value == (PValue)1)
                        {
                            _triggerParameter.SetValue((PValue)1);
                        }
                    }
                }
            }
        }

        private void OnArmParameterParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
        }

        private void OnTraceSourceParameterParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // A trace source change alters the buffer size, so it is recomputed immediately.
            TimebaseSetup.ComputeBufferSize(this);
        }

        private void OnChildSetupDeviceResetNeeded(object sender, EventArgs e)
        {
            // Only a flag is set; the reset itself runs at the start of the next StartLogging.
            this._isResetNeeded = true;
        }

        private void OnTimebaseSetup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The property is matched by its name string, so renaming TraceMarksEnabled would
            // silently stop this update.
            if (e.PropertyName == "TraceMarksEnabled")
            {
                Chart.HasTraceMarksEnabled = TimebaseSetup.TraceMarksEnabled;
            }
        }

        /// <summary>
        /// Returns the view to idle; called at start-up, on stop, on a failed arm and after each
        /// upload.
        /// </summary>
        private void ResetToInitialStatus(bool errorDetected = false)
        {
            ProgressValue = 0;
            LoadingData = false;
            LoggingInProgress = false;
            _isManualTriggerWaitingForDataNotReady = false;

            // Arm and trigger are written only when non-zero, which avoids needless writes to the
            // drive.
            if (_armParameter.Value.AsInt != 0)
            {
                _armParameter.SetValue((PValue)0);
            }
            if (_triggerParameter.Value.AsInt != 0)
            {
                _triggerParameter.SetValue((PValue)0);
            }
            // After an error the message stays for 3 seconds, then a one-shot dispatcher timer
            // sets Ready whether or not the device is online.
            if (errorDetected)
            {
                var timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    LoggerStatusMessage = SR.StatusMessage_Ready;
                };
                timer.Start();
            }
            else
            {
                // Without an error the status is Ready when online and empty when offline.
                LoggerStatusMessage = IsDeviceOnline ? SR.StatusMessage_Ready : string.Empty;
            }
        }

        #endregion
    }
}
