using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Views.Options.SafetyViews.Communications;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Compare;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyUtilities;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Results;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    /// <summary>
    /// Base class for the Display, Upload and Update dialog views that are shown when the "Upload from module", "Update safety"
    /// and "View module configuration" buttons are pressed.
    /// </summary>
    /// <remarks>It inherits from DialogViewModel to open and close the dialog and describe it's basic UI, but in addition it
    /// contains the list of parameters being uploaded, so that the upload and update dialogs can share the Transfer member, and
    /// the UpdateSafetyViewModel object can obtain the configuration and/or parameters being transferred.</remarks>
    /// <typeparam name="TState">The State enum type of the derived dialog</typeparam>
    public abstract class TransferDialogViewModel<TState> : DialogViewModel where TState : struct, IConvertible
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #region Fields

        /// <summary>
        /// A Timer to delay the state changing during an upload or update.
        /// </summary>
        private readonly Timer _stateDelayTimer;

        /// <summary>
        /// A Timer to verify to the viewModel that the Upload is still in progress
        /// </summary>
        private readonly Timer _intervalTimeoutTimer;

        /// <summary>
        /// The next state for the Upload or Update dialog.
        /// </summary>
        private TState _pendingDialogState;

        /// <summary>
        /// The current state for the Upload or Update dialog.
        /// </summary>
        private TState _currentDialogState;

        /// <summary>
        /// The progress
        /// </summary>
        private int _progress;

        /// <summary>
        /// The text detailing the transfer progress.
        /// </summary>
        private string _transferDescription;

        /// <summary>
        /// Whether a transfer is in progress
        /// </summary>
        private bool _isTransferInProgress;
        
        /// <summary>
        /// Whether the transfer has started and may be partially complete
        /// </summary>
        private bool _hasUploadStarted;

        /// <summary>
        /// The number of parameters being uploaded
        /// </summary>
        private int _parametersToUpload;

        /// <summary>
        /// The number of parameters already uploaded
        /// </summary>
        private int _parametersUploaded;

        /// <summary>
        /// The parameters being transferred from or to the module
        /// </summary>
        private readonly List<ParameterCompare> _transfer = new List<ParameterCompare>();

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a relevant instance of the TransferDialogViewModel class.
        /// </summary>
        /// <param name="safetyManager">The SafetyManager instance.</param>
        internal TransferDialogViewModel(SafetyManager safetyManager)
            : base(safetyManager)
        {
            // The dialog starts in the first value of the state enum; derived dialogs rely on that
            // value not being their upload or success state.
            _currentDialogState = default(TState);
            _isTransferInProgress = false;
            _hasUploadStarted = false;

            CloseCommand = new DelegateCommand(OnCloseChanges);

            // State changes are deferred through this one-shot timer so the caller finishes before
            // the next state's method runs on the dispatcher.
            _stateDelayTimer = new Timer();
            _stateDelayTimer.Interval = 100;
            _stateDelayTimer.Elapsed += OnStateDelayTimer_Elapsed;

            // Watchdog for the upload: if no reply arrives within 2 seconds, the upload is treated
            // as finished and its results are checked.
            _intervalTimeoutTimer = new Timer();
            _intervalTimeoutTimer.Interval = 2000.0;
            _intervalTimeoutTimer.Elapsed += OnIntervalTimeoutTimer_Elapsed;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public int Progress
        {
            get { return _progress; }

            protected set
            {
                if (!_progress.Equals(value))
                {
                    _progress = value;
                    RaisePropertyChanged(() => Progress);
                }
            }
        }

        /// <summary>
        /// Gets the transfer description.
        /// </summary>
        /// <value>The transfer description.</value>
        public string TransferDescription
        {
            get
            {
                return _transferDescription;
            }

            protected set
            {
                if (_transferDescription != value)
                {
                    _transferDescription = value;
                    RaisePropertyChanged(() => TransferDescription);
                }
            }
        }

        /// <summary>
        /// Gets whether transfer is in progress.
        /// </summary>
        /// <value>The is transfer in progress.</value>
        public bool IsTransferInProgress
        {
            get { return _isTransferInProgress; }

            protected set
            {
                if (!_isTransferInProgress.Equals(value))
                {
                    _isTransferInProgress = value;
                    RaisePropertyChanged(() => IsTransferInProgress);
                }
            }
        }

        /// <summary>
        /// Gets whether the upload has started, so we know whether to close with success or failure
        /// </summary>
        public bool HasUploadStarted
        {
            get { return _hasUploadStarted; }

            protected set
            {
                if (_hasUploadStarted != value)
                {
                    _hasUploadStarted = value;
                    RaisePropertyChanged(() => HasUploadStarted);
                }
            }
        }

        /// <summary>
        /// Gets the parameters being updated or uploaded to the module, in order by identifier
        /// </summary>
        /// <value>The transfer.</value>
        public IEnumerable<ParameterCompare> Transfer
        {
            get
            {
                // Order by identifier before returning
                return _transfer.OrderBy(p => p.Parameter.Identifier);
            }
        }

        /// <summary>
        /// Gets the close dialog command.
        /// </summary>
        public DelegateCommand CloseCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether there is a continue question.
        /// </summary>
        /// <value><c>true</c> if there is a continue question; otherwise, <c>false</c>.</value>
        internal override bool HasContinueQuestion
        {
            get { return true; }
        }
        #endregion

        #region protected Properties
        /// <summary>
        /// Gets or sets the dialog state.
        /// </summary>
        /// <value>The dialog state.</value>
        protected TState CurrentDialogState
        {
            get
            {
                return _currentDialogState;
            }

            set
            {
                Logger.Debug("Changing dialog state to {0}", value);
                _currentDialogState = value;
                // HasCompletedSuccessfully follows the state on every assignment, including a move
                // away from the success state.
                HasCompletedSuccessfully = CurrentDialogState.Equals(SuccessTransferState);
                UpdateStateRelatedProperties();
            }
        }

        /// <summary>
        /// Gets the communications object.
        /// </summary>
        /// <value>The communications object.</value>
        protected ISafeComms Comms { get { return SafetyManager.Comms; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Populates the parameters list with parameters that need to be read or written to or from the module, and returns
        /// whether the list is not empty.
        /// </summary>
        /// <param name="parameterOptions">The type of parameters to upload, where UploadModifiedOnly and Writable parameters will
        /// both include only writable parameters</param>
        /// <returns><c>true</c> if parameters are to be transferred, <c>false</c> otherwise.</returns>
        internal bool PopulateParametersToUpload(ParameterOptions parameterOptions)
        {
            _transfer.Clear();
            _parametersToUpload = 0;

            using (var setupViewModel = SafetyManager.GetSetupViewModel())
            {
                foreach (var iparam in SafetyManager.SafetyOption.Parameters.Where(p => p.Visible))
                {
                    // With ParameterOptions.All every visible parameter is read; any other option
                    // takes only parameters that are both writeable and cloneable.
                    if (iparam.Writeable && iparam.Cloneable || parameterOptions == ParameterOptions.All)
                    {
                        ISafetyParameter param = setupViewModel.ParameterFactory.GenerateSafetyParameter(iparam.Name);
                        if (param == null)
                        {
                            // A parameter the factory cannot build is skipped and not counted, so
                            // progress and the final error count cover only those actually added.
                            Logger.Error("Could not find parameter " + iparam.Name);
                            continue;
                        }

                        _transfer.Add(new ParameterCompare(param));
                        _parametersToUpload++;
                    }
                }
            }

            // Transfer is rebuilt here, so bound views must be told to re-read it.
            RaisePropertyChanged(() => Transfer);

            bool result = _parametersToUpload > 0;

            // The watchdog starts only when something will be requested; with an empty list the
            // caller handles failure itself.
            if (result)
            {
                _intervalTimeoutTimer.AutoReset = true;
                _intervalTimeoutTimer.Interval = 2000.0;
                _intervalTimeoutTimer.Start();
            }

            return result;
        }

        /// <summary>
        /// Resets the upload progress
        /// </summary>
        protected void ResetUploadProgress()
        {
            _parametersUploaded = 0;
            Progress = 0;
        }

        /// <summary>
        /// Changes the state of the dialog after a certain delay.
        /// </summary>
        /// <param name="state">The new state.</param>
        protected void ChangeState(TState state)
        {
            _pendingDialogState = state;
            // AutoReset is false so each ChangeState produces exactly one transition; a second
            // call before it fires overwrites the pending state.
            _stateDelayTimer.AutoReset = false;
            _stateDelayTimer.Start();
        }

        /// <summary>
        /// Override to actually close the dialog once the it has been closed.
        /// </summary>
        protected override void CloseDialog()
        {
            _intervalTimeoutTimer.Stop();
            // Handlers are detached so a timer tick already queued cannot drive state changes on a
            // closed dialog.
            _intervalTimeoutTimer.Elapsed -= OnIntervalTimeoutTimer_Elapsed;
            _stateDelayTimer.Stop();
            _stateDelayTimer.Elapsed -= OnStateDelayTimer_Elapsed;

            // Closing from any state other than success counts as a failure, which deletes any
            // encrypted parameter file written so far.
            if (!CurrentDialogState.Equals(SuccessTransferState))
            {
                FinishWithFailure();
            }

            _transfer.Clear();

            base.CloseDialog();
        }

        /// <summary>
        /// Do these tasks when finishing a transfer with success
        /// </summary>
        protected virtual void FinishWithSuccess()
        {
            Logger.Info("Transfer finished successfully");
        }

        /// <summary>
        /// Do these tasks when finishing a transfer with failure
        /// </summary>
        protected virtual void FinishWithFailure()
        {
            Logger.Warn("Transfer failed");

            DeleteEncryptedParameterFile();
        }

        /// <summary>
        /// Sets the cursor to the busy cursor.
        /// </summary>
        protected void ShowBusyCursor()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        /// <summary>
        /// Sets the cursor to the generic cursor.
        /// </summary>
        protected void ShowDefaultCursor()
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Are we Dialog Closing
        /// </summary>
        /// <returns>The result of the base implementation</returns>
        internal override bool DialogClosing()
        {
            if (!CloseDialogExpected)
            {
                // The user closed the window without going through CloseDialog, so the timers are
                // shut down here instead; FinishWithFailure is not run on this path.
                _intervalTimeoutTimer.Stop();
                _intervalTimeoutTimer.Elapsed -= OnIntervalTimeoutTimer_Elapsed;
                _stateDelayTimer.Stop();
                _stateDelayTimer.Elapsed -= OnStateDelayTimer_Elapsed;
                _transfer.Clear();
                Logger.Warn("Dialog unexpectedly closed.");
            }
            return base.DialogClosing();
        }

        /// <summary>
        /// Delete the encrypted parameter file
        /// </summary>
        private void DeleteEncryptedParameterFile()
        {
            var encryptedParameterFileInfo = SafetyManager.ParameterFileManager.EncryptedParameterFileInfo;

            if (encryptedParameterFileInfo != null && encryptedParameterFileInfo.Exists)
            {
                try
                {
                    encryptedParameterFileInfo.Delete();
                }
                catch (Exception ex)
                {
                    // A file that cannot be deleted is only logged; closing or failing the dialog
                    // carries on.
                    Logger.Warn(ex, "Failed to delete file path");
                }
            }
        }

        /// <summary>
        /// Updates the upload progress bar
        /// </summary>
        private void UpdateUploadProgress()
        {
            _parametersUploaded++;
            // Guards against division by zero. Example: 37 of 150 replies gives 37 * 100 / 150 =
            // 24 percent, truncated by integer division.
            if (_parametersToUpload > 0)
            {
                Progress = _parametersUploaded * 100 / _parametersToUpload;
            }

            TransferDescription = string.Format(SR.UploadState_Progress, Progress);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Does this when the state delay timer has elapsed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The arguments</param>
        private void OnStateDelayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _stateDelayTimer.Stop();
            // This runs on a timer thread, so the state setter and UpdateStateRelatedProperties
            // also run off the UI thread; only the cursor reset and the state method are
            // marshalled.
            CurrentDialogState = _pendingDialogState;

            Application.Current.Dispatcher.Invoke(new Action(ShowDefaultCursor));

            Action methodToRun = GetNewStateMethod();
            Application.Current.Dispatcher.Invoke(methodToRun);
        }

        /// <summary>
        /// Does this when the interval timeout timer has elapsed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The arguments</param>
        private void OnIntervalTimeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Enabled is true for an AutoReset tick, and the count check covers a last tick after
            // Stop; both end the upload once.
            if (_intervalTimeoutTimer.Enabled || _parametersUploaded == _parametersToUpload)
            {
                _intervalTimeoutTimer.Stop();
                Application.Current.Dispatcher.Invoke(new Action(CheckOnUploadEnd));
            }
        }

        /// <summary>
        /// Does this on parameter value return.
        /// </summary>
        /// <param name="menuNumber">The menu number.</param>
        /// <param name="parameterNumber">The parameter number.</param>
        /// <param name="value">The value.</param>
        protected virtual void OnParameterValueReturn(int menuNumber, int parameterNumber, PValue value)
        {
            // Replies arriving outside the upload state are dropped without touching progress or
            // the watchdog.
            if (!CurrentDialogState.Equals(UploadState))
            {
                Logger.Error("OnParameterValueReturn called when the current state was not in upload.");
                return;
            }

            // The watchdog is stopped and restarted at the end, so each reply gives the next one a
            // full interval.
            _intervalTimeoutTimer.Stop();

            #region Find parameter in list
            var parameterCompare = Transfer.FirstOrDefault(p => (p.MenuNumber == menuNumber) && (p.ParamNumber == parameterNumber));
            if (parameterCompare != null)
            {
                // Any earlier reply, good or bad, makes a second reply for the same parameter a
                // duplicate.
                if (parameterCompare.State != CompareState.Unknown)
                {
                    // A value has already been returned, so this is a duplicate
                    parameterCompare.State = CompareState.Duplicate;
                }
                else if (!value.StatusOk)
                {
                    // Use value returned to set parameter state
                    parameterCompare.State = CompareState.Bad;
                }
                else
                {
                    parameterCompare.UploadedValue = value;
                    // Different is not an error for the upload dialog; only Bad, Duplicate and
                    // Unknown count against it.
                    parameterCompare.State = parameterCompare.UploadedValue.Equals(parameterCompare.DownloadedValue) ? CompareState.Equal : CompareState.Different;
                }

                // Duplicates and bad replies still advance progress, so a duplicate can let the
                // count reach the total while another parameter is still Unknown.
                UpdateUploadProgress();

                if (_parametersUploaded == _parametersToUpload)
                {
                    // Once every expected reply has arrived, the watchdog is shortened to 100 ms
                    // so the result check follows almost at once.
                    _intervalTimeoutTimer.Interval = 100;
                }
            }
            else
            {
                Logger.Error("OnParameterValueReturn parameter number not recognised, abandoning verification");
            }
            #endregion
            _intervalTimeoutTimer.Start();
        }

        /// <summary>
        /// Checks the upload finished.
        /// </summary>
        public void CheckOnUploadEnd()
        {
            NumberOfErrors = ErrorCount();

            TState nextState = GetStateAfterUpload(NumberOfErrors != 0);

            ChangeState(nextState);
        }

        /// <summary>
        /// The number of upload errors
        /// </summary>
        protected int NumberOfErrors;

        /// <summary>
        /// The number of errors
        /// </summary>
        /// <returns></returns>
        private int ErrorCount()
        {
            int errors = 0;

            if (!Transfer.Any())
            {
                // An empty transfer list counts as one error, so it never reaches the success
                // path.
                return 1;
            }

            foreach (ParameterCompare p in Transfer)
            {
                if (IsErrorState(p))
                {
                    errors++;
                }
            }

            return errors;
        }

        /// <summary>
        /// Get the state to change to when the SuccessTransferState is reached
        /// </summary>
        protected abstract TState SuccessTransferState { get; }

        /// <summary>
        /// Checks whether a problem occurred during the transfer or whether the parameters was successfully transferred.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns><c>true</c> if the parameter transfer has an error, <c>false</c> otherwise.</returns>
        protected abstract bool IsErrorState(ParameterCompare parameter);

        #endregion

        /// <summary>
        /// Create the encrypted parameter file
        /// </summary>
        /// <param name="extendedConfigWrapper">The encrypted extended configuration</param>
        /// <returns>Whether the encrypted parameter file has been created</returns>
        protected bool CreateEncryptedParameterFile(ExtendedConfigWrapper extendedConfigWrapper)
        {
            var success = false;
            Logger.Debug("Creating encrypted parameter file");

            if (extendedConfigWrapper == null)
            {
                Logger.Warn("No encrypted config");
                return false;
            }

            var encryptedParameterFileInfo = SafetyManager.ParameterFileManager.EncryptedParameterFileInfo;

            if (encryptedParameterFileInfo != null)
            {
                try
                {
                    DeleteEncryptedParameterFile();
                    byte[] configBytes = extendedConfigWrapper.ToBytes();
                    // The old file is deleted first so a failed write leaves no stale file;
                    // success is judged by the file existing after Refresh.
                    System.IO.File.WriteAllBytes(encryptedParameterFileInfo.FullName, configBytes);
                    Logger.Debug("Saved {0} bytes to encrypted parameter file {1}", configBytes.Length,
                        encryptedParameterFileInfo.FullName);
                    encryptedParameterFileInfo.Refresh();
                    success = encryptedParameterFileInfo.Exists;
                }
                catch (Exception ex)
                {
                    success = false;
                    Logger.Error(ex, "CreateEncryptedParameterFile() failed: ");
                }
            }

            return success;
        }

        /// <summary>
        /// Create the encrypted extended configuration
        /// </summary>
        /// <returns>The encrypted extended configuration, or null</returns>
        protected ExtendedConfigWrapper CreateExtendedConfig()
        {
            Logger.Debug("Creating encrypted config");

            if (SafetyManager.ParameterFileManager.EncryptedParameterFileInfo != null)
            {
                try
                {
                    // Create a raw parameter file from the view model parameters
                    string rawParameterFilePath = System.IO.Path.GetTempFileName();
                    var raw = FenveZa.Parameters.Raw.RawParameterFile.CreateFromParameters(SafetyManager.SafetyOption, SafetyManager.SafetyOption.Parameters, FenveZa.Parameters.Raw.RawParameterFileType.RPF,
                        rawParameterFilePath);
                    Logger.Debug("Created raw parameter file containing {0} parameters at {1}", raw.NumberOfParameters, rawParameterFilePath);

                    // Create a raw configuration from the raw parameter file
                    var rpfBytes = System.IO.File.ReadAllBytes(rawParameterFilePath);
                    // The temporary raw file is only a means to get the bytes; it is removed
                    // before the size check.
                    System.IO.File.Delete(rawParameterFilePath);
                    Logger.Debug("RPF contains {0} bytes", rpfBytes.Length);

                    // 17408 bytes is 0x4400. Shorter files are padded with zero bytes by
                    // Array.Resize; longer ones are passed on unchanged.
                    const int RAW_CONFIG_LENGTH = 17408;

                    // It has to be 0x4400 bytes, no matter how many parameters there are.
                    if (rpfBytes.Length < RAW_CONFIG_LENGTH)
                    {
                        Logger.Debug("Extending RPF array to {0} bytes", RAW_CONFIG_LENGTH);
                        Array.Resize(ref rpfBytes, RAW_CONFIG_LENGTH);
                    }

                    var rawConfigWrapper = new RawConfigWrapper(rpfBytes);
                    var lidWrapper = SafetyManager.LidWrapper;

                    ExtendedConfigWrapper encryptedConfig;
                    var result = SafetyManager.SafetyComponent.Encrypt(rawConfigWrapper, lidWrapper, out encryptedConfig);

                    if (result == EncryptResult.Success)
                    {
                        // Any non-success encryption result and any exception both end in a null
                        // return, which CreateEncryptedParameterFile treats as failure.
                        return encryptedConfig;
                    }

                    Logger.Warn("Failed to encrypt configuration data block because {0}", result);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "CreateEncryptedParameterFile() failed");
                }
            }

            return null;
        }

        #region Commands
        /// <summary>
        /// Called uppon closing dialog.
        /// </summary>
        private void OnCloseChanges()
        {
            CloseDialog();
        }

        #endregion


        #region DISPOSE
        public override void Dispose()
        {
            _intervalTimeoutTimer.Stop();
            // The state delay timer is not stopped here; CloseDialog or DialogClosing are expected
            // to have done that.
            _transfer.Clear();

            base.Dispose();
        }

        #endregion

        #region Protected Fields
        /// <summary>
        /// The Upload State.
        /// </summary>
        /// <value>The upload state</value>
        protected abstract TState UploadState { get; }

        protected abstract void UpdateStateRelatedProperties();
        #endregion

        #region Abstract Methods

        protected abstract Action GetNewStateMethod();

        /// <summary>
        /// Gets the state to move to once the upload has finished.
        /// </summary>
        /// <param name="hasErrors">Whether the upload has finished with errors</param>
        /// <returns>The new state</returns>
        protected abstract TState GetStateAfterUpload(bool hasErrors);

        #endregion
    }
}
