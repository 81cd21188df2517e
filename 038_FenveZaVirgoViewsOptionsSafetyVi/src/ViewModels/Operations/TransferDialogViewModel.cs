/*
 * Drives a parameter transfer dialog as a timer-paced state machine over a list of parameter
 * comparisons. A derived class picks states through ChangeState. The state takes effect on a 100
 * ms tick, which then runs the action returned by GetNewStateMethod. PopulateParametersToUpload
 * fills the list and arms a reply timeout. Each OnParameterValueReturn reply marks one entry,
 * advances progress and restarts that timeout. When the timeout expires, CheckOnUploadEnd counts
 * error entries and asks the derived class for the next state. Helpers build an encrypted
 * configuration block and write it to, or delete it from, the encrypted parameter file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Parameters.Raw;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Results;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.Communications;
using FenveZa.Virgo.Views.Options.SafetyViews.Exceptions;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Compare;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Ssgm;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    /// <summary>
    /// TState is a derived class's state enum. SuccessTransferState, UploadState, IsErrorState,
    /// GetStateAfterUpload, UpdateStateRelatedProperties and GetNewStateMethod map the shared flow
    /// onto it.
    /// </summary>
    public abstract class TransferDialogViewModel<TState> : DialogViewModel where TState : struct, IConvertible
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Single-shot delay between ChangeState and the state taking effect. The tick handler
        /// stops it before applying _pendingDialogState.
        /// </summary>
        private readonly DispatcherTimer _stateDelayTimer;
        /// <summary>
        /// Reply timeout. It is restarted after every reply, so it expires 2000 ms after the last
        /// reply, or 100 ms once every expected reply has been counted. On expiry it ends the
        /// upload phase.
        /// </summary>
        private readonly DispatcherTimer _intervalTimeoutTimer;
        /// <summary>
        /// One comparison per transferred parameter. It is rebuilt by PopulateParametersToUpload
        /// and cleared on close and dispose.
        /// </summary>
        private readonly List<ParameterCompare> _transfer = new List<ParameterCompare>();
        private TState _pendingDialogState;
        private TState _currentDialogState;
        private int _progress;
        private string _transferDescription;
        private bool _isTransferInProgress;
        private bool _hasUploadStarted;
        /// <summary>
        /// Counts only entries actually added, so a parameter the factory could not generate is not
        /// expected as a reply. It is the divisor for Progress.
        /// </summary>
        private int _parametersToUpload;
        private int _parametersUploaded;

        /// <summary>
        /// Set by CheckOnUploadEnd to the number of entries in an error state, or to 1 when the
        /// list is empty.
        /// </summary>
        protected int NumberOfErrors;

        internal TransferDialogViewModel(SafetyManager safetyManager)
            : base(safetyManager)
        {
            _currentDialogState = default;
            _isTransferInProgress = false;
            _hasUploadStarted = false;
            CloseCommand = new DelegateCommand(OnCloseChanges);
            _stateDelayTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            _stateDelayTimer.Tick += OnStateDelayTimer_Tick;

            _intervalTimeoutTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(2000) };
            _intervalTimeoutTimer.Tick += OnIntervalTimeoutTimer_Tick;
        }

        /// <summary>
        /// Upload progression values (between 0-100).
        /// </summary>
        public int Progress
        {
            get
            {
                return _progress;
            }

            protected set
            {
                if (!_progress.Equals(value))
                {
                    _progress = value;
                    RaisePropertyChanged(() => Progress);
                }
            }
        }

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
        /// Indicates if the method checksum transfer (both upload and download) is in progress
        /// </summary>
        public bool IsTransferInProgress
        {
            get
            {
                return _isTransferInProgress;
            }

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
        /// Indicates if the Active drive has entered into the upload phase and parameters are starting to be uploaded
        /// </summary>
        public bool HasUploadStarted
        {
            get
            {
                return _hasUploadStarted;
            }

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
        /// Ordering is applied on every enumeration, so each lookup or loop sees the entries sorted
        /// by identifier, not in insertion order.
        /// </summary>
        public IEnumerable<ParameterCompare> Transfer => _transfer.OrderBy(p => p.Parameter.Identifier);

        public DelegateCommand CloseCommand { get; private set; }

        protected TState CurrentDialogState
        {
            get
            {
                return _currentDialogState;
            }

            // Every assignment refreshes HasCompletedSuccessfully and the derived display
            // properties, even when the value has not changed.
            set
            {
                Logger.Debug("Changing dialog state to {0}", value);
                _currentDialogState = value;
                HasCompletedSuccessfully = CurrentDialogState.Equals(SuccessTransferState);
                UpdateStateRelatedProperties();
            }
        }

        protected ISafeComms Comms => SafetyManager.Comms;

        internal override bool HasContinueQuestion => true;

        protected abstract TState SuccessTransferState { get; }

        protected abstract bool IsErrorState(ParameterCompare parameter);

        protected abstract TState UploadState { get; }

        protected abstract TState GetStateAfterUpload(bool hasErrors);

        /// <summary>
        /// Adds the parameters to the upload list.
        /// </summary>
        /// <param name="parameterOptions">Specifies the parameters to populate the upload with</param>
        /// <returns>true if any parameters were added to the list</returns>
        internal bool PopulateParametersToUpload(ParameterOptions parameterOptions)
        {
            // Both the list and the expected count are reset, so a repeated call does not
            // accumulate entries.
            _transfer.Clear();
            _parametersToUpload = 0;
            using (var setupViewModel = SafetyManager.GetSetupViewModel())
            {
                //This check should be reworked if functions with PTN paramters are introduced in the future
                foreach (var parameter in SafetyManager.SafetyOption.Parameters
                    .Where(p => p.Visible))
                {
                    // Intentionally only writeable AND cloneable
                    if ((parameter.Writeable && parameter.Cloneable) ||
                        parameterOptions == ParameterOptions.AllParameters)
                    {
                        var safetyParameter = setupViewModel.ParameterFactory.GenerateSafetyParameter(parameter.Name, null, true);
                        // A parameter the factory cannot produce is skipped and not counted, so no
                        // reply is awaited for it.
                        if (safetyParameter == null)
                        {
                            Logger.Error("Could not find parameter " + parameter.Name);
                            continue;
                        }

                        _transfer.Add(new ParameterCompare(safetyParameter));
                        _parametersToUpload++;
                    }
                }
            }

            // Transfer is a computed sequence, so bindings are told to re-read it after the list
            // changes.
            RaisePropertyChanged(() => Transfer);
            var parametersGenerated = _parametersToUpload > 0;
            if (parametersGenerated)
            {
                // The interval is reset to 2000 ms because an earlier upload may have left it at
                // 100 ms. No timer is started when nothing was added, so the caller must handle a
                // false return itself.
                _intervalTimeoutTimer.Interval = TimeSpan.FromMilliseconds(2000);
                _intervalTimeoutTimer.Start();
            }

            return parametersGenerated;
        }

        /// <summary>
        /// Resets the upload progress back to 0
        /// </summary>
        protected void ResetUploadProgress()
        {
            _parametersUploaded = 0;
            Progress = 0;
        }

        /// <summary>
        /// The state is only recorded here. It becomes current, and its action runs, on the next
        /// delay tick. Calling again before that tick replaces the pending state.
        /// </summary>
        protected void ChangeState(TState state)
        {
            _pendingDialogState = state;

            // Pause while messages clear away
            _stateDelayTimer.Start();
        }

        protected override void CloseDialog()
        {
            _intervalTimeoutTimer.Stop();
            _intervalTimeoutTimer.Tick -= OnIntervalTimeoutTimer_Tick;
            _stateDelayTimer.Stop();
            _stateDelayTimer.Tick -= OnStateDelayTimer_Tick;

            // Closing in any state other than success runs the failure path, which deletes the
            // encrypted parameter file.
            if (!CurrentDialogState.Equals(SuccessTransferState))
            {
                FinishWithFailure();
            }

            // Do this after finishing now as the drive update depends on this list during failure.
            _transfer.Clear();

            base.CloseDialog();
        }

        protected virtual void FinishWithSuccess()
        {
            Logger.Info("Transfer finished successfully");
        }

        protected virtual void FinishWithFailure()
        {
            Logger.Warn("Transfer failed");
            DeleteEncryptedParameterFile();
        }

        protected void ShowBusyCursor()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        protected void ShowDefaultCursor()
        {
            Mouse.OverrideCursor = null;
        }

        internal override bool DialogClosing()
        {
            // On an unexpected close, only the timers are stopped and the list is cleared. Unlike
            // CloseDialog, FinishWithFailure is not called here.
            if (!CloseDialogExpected)
            {
                _intervalTimeoutTimer.Stop();
                _intervalTimeoutTimer.Tick -= OnIntervalTimeoutTimer_Tick;
                _stateDelayTimer.Stop();
                _stateDelayTimer.Tick -= OnStateDelayTimer_Tick;
                _transfer.Clear();
                Logger.Warn("Dialog unexpectedly closed.");
            }

            return base.DialogClosing();
        }

        private void DeleteEncryptedParameterFile()
        {
            FileInfo fi = SafetyManager.ParameterFileManager.EncryptedParameterFileInfo;
            // A missing or absent file is not an error. A delete that throws is logged and
            // otherwise ignored.
            if (fi != null && fi.Exists)
            {
                try
                {
                    fi.Delete();
                }
                catch (Exception ex)
                {
                    Logger.Warn(ex, "Failed to delete file path");
                }
            }
        }

        private void UpdateUploadProgress()
        {
            _parametersUploaded++;

            if (_parametersToUpload > 0)
            {
                // Integer arithmetic truncates. For example, 3 replies of 8 expected gives 300 / 8
                // = 37. The count is zero-checked so an empty list never divides.
                Progress = (_parametersUploaded * 100) / _parametersToUpload;
            }
            TransferDescription = string.Format(SR.UploadState_Progress, Progress);
        }

        private void OnStateDelayTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the tick fires once per ChangeState.
            _stateDelayTimer.Stop();

            CurrentDialogState = _pendingDialogState;

            ShowDefaultCursor();
            var newStateMethod = GetNewStateMethod();
            // The action runs after the state is current, so the action can call ChangeState again
            // to chain to the next step.
            newStateMethod();
        }

        private void OnIntervalTimeoutTimer_Tick(object sender, EventArgs e)
        {
            // Returns early only when the timer is not enabled and the counts differ. On a normal
            // expiry the timer is enabled, so the upload phase ends whether or not all replies
            // arrived.
            if (!_intervalTimeoutTimer.IsEnabled && _parametersUploaded != _parametersToUpload)
            {
                return;
            }

            _intervalTimeoutTimer.Stop();

            CheckOnUploadEnd();
        }

        protected abstract void UpdateStateRelatedProperties();

        protected abstract Action GetNewStateMethod();

        protected virtual void OnParameterValueReturn(int menuNumber, int parameterNumber, PValue value)
        {
            // Replies outside the upload state are dropped and neither progress nor the timeout is
            // touched.
            if (!CurrentDialogState.Equals(UploadState))
            {
                Logger.Error("OnParameterValueReturn called when the current state was not in upload.");
                // Ignore extra messages arriving in other states
                return;
            }

            // Stopped here and started again at the end, so each reply restarts the full interval.
            _intervalTimeoutTimer.Stop();

            // We cant guarantee the param numbers coming back are in any particular order so look it up
            var parameter = Transfer.FirstOrDefault(p => p.MenuNumber == menuNumber && p.ParamNumber == parameterNumber);
            if (parameter != null)
            {
                // Unless the upload status is good, no comparison will take place 
                if (parameter.State != CompareState.Unknown)
                {
                    // Duplicates may indicate a missing value and a duplicate response, indicating a serious comms problem
                    parameter.State = CompareState.Duplicate;
                }
                else
                {
                    if (!value.StatusOk)
                    {
                        parameter.State = CompareState.Bad;
                    }
                    else
                    {
                        parameter.UploadedValue = value;
                        // A good reply stores the value and compares it with the downloaded value.
                        // For example, an uploaded value equal to the downloaded one gives Same,
                        // and anything else gives Different.
                        parameter.State = parameter.UploadedValue.Equals(parameter.DownloadedValue)
                            ? CompareState.Same
                            : CompareState.Different;
                    }
                }

                // Counted for every matched reply, including a duplicate, so duplicates can reach
                // the expected count early.
                UpdateUploadProgress();

                // No more parameter to come back speed up checks
                if (_parametersUploaded == _parametersToUpload)
                {
                    _intervalTimeoutTimer.Interval = TimeSpan.FromMilliseconds(100);
                }
            }
            else
            {
                Logger.Error("OnParameterValueReturn parameter number not recognised, abandoning verification");
            }

            // Runs for unrecognised replies too, so they also delay the end of the upload phase.
            _intervalTimeoutTimer.Start();
        }

        public void CheckOnUploadEnd()
        {
            NumberOfErrors = ErrorCount();
            // The next state goes through ChangeState, so it applies after the 100 ms delay.
            TState state = GetStateAfterUpload(NumberOfErrors != 0);
            ChangeState(state);
        }

        /// <summary>
        /// Loop through the upload state and look for parameters that are bad, duplicated or unknown
        /// </summary>
        /// <returns>Count of the number of errors, unknown values and duplicate parameters</returns>
        private int ErrorCount()
        {
            var errorCount = 0;

            if (!Transfer.Any())
            {
                // An empty list counts as one error, so a transfer with nothing to compare never
                // reports success.
                return 1; //Can happen if the module is not supported
            }

            //Count up errors, unknow, bad values and duplicates
            foreach (var p in Transfer)
            {
                // Which comparison states count as errors is decided by the derived class.
                if (IsErrorState(p))
                {
                    errorCount++;
                }
            }

            return errorCount;
        }

        /// <summary>
        /// Creates the encrypted parameter file from stored data in the safety manager module.
        /// </summary>
        /// <param name="extendedConfigWrapper">Encrypted config data to (over)write</param>
        /// <returns>True if successful</returns>
        protected bool CreateEncryptedParameterFile(ExtendedConfigWrapper extendedConfigWrapper)
        {
            bool result = false;

            Logger.Debug("Creating encrypted parameter file");

            if (extendedConfigWrapper == null)
            {
                Logger.Warn("No encrypted config");
                return false;
            }

            FileInfo fi = SafetyManager.ParameterFileManager.EncryptedParameterFileInfo;

            if (fi != null)
            {
                try
                {
                    //Remove pre-existing .rtrsaf
                    DeleteEncryptedParameterFile();

                    var dataBytes = extendedConfigWrapper.ToBytes();
                    File.WriteAllBytes(fi.FullName, dataBytes);

                    Logger.Debug("Saved {0} bytes to encrypted parameter file {1}", dataBytes.Length, fi.FullName);

                    // Refresh re-reads the file system, so the result reflects whether the write
                    // actually produced the file.
                    fi.Refresh();
                    result = fi.Exists;
                }
                catch (Exception e)
                {
                    result = false;
                    Logger.Error(e, "CreateEncryptedParameterFile() failed: ");
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a wrapper to the encrypted config parameter data. Will be null if fails.
        /// </summary>
        /// <returns>Wrapper of extended config struct</returns>
        protected ExtendedConfigWrapper CreateExtendedConfig()
        {
            Logger.Debug("Creating encrypted config");

            if (SafetyManager.ParameterFileManager.EncryptedParameterFileInfo != null)
            {
                try
                {
                    // The raw parameter file is written to a temporary file, read back as bytes,
                    // and then deleted.
                    string tempFile = Path.GetTempFileName();

                    RawParameterFile raw = RawParameterFile.CreateFromParameters(SafetyManager.SafetyOption,
                        SafetyManager.SafetyOption.Parameters, RawParameterFileType.VirgoEcat, tempFile);

                    Logger.Debug("Created raw parameter file containing {0} parameters at {1}", raw.NumberOfParameters,
                        tempFile);

                    byte[] dataBytes = File.ReadAllBytes(tempFile);
                    File.Delete(tempFile);

                    Logger.Debug("RPF contains {0} bytes", dataBytes.Length);

                    // Short data is padded with zero bytes up to this size. Longer data is passed
                    // on unchanged.
                    if (dataBytes.Length < 17408)
                    {
                        Logger.Debug("Extending RPF array to {0} bytes", 17408);
                        Array.Resize(ref dataBytes, 17408);
                    }

                    var rawConfig = new RawConfigWrapper(dataBytes);
                    LidWrapper lid = SafetyManager.LidWrapper;
                    // Encrypts the raw block with the stored LID wrapper. Any result other than
                    // success falls through to a null return.
                    EncryptResult eResult = SafetyManager.SafetyComponent.Encrypt(
                        rawConfig,
                        lid,
                        out var extendedConfigWrapper);

                    if (eResult == EncryptResult.RESULT_ENCRYPT_SUCCESS)
                    {
                        return extendedConfigWrapper;
                    }

                    Logger.Warn("Failed to encrypt configuration data block because {0}", eResult);
                }
                catch (Exception e)
                {
                    Logger.Error(e, "CreateEncryptedParameterFile() failed");
                }
            }

            // Null means no encrypted parameter file location, an encryption failure or an
            // exception. Callers such as CreateEncryptedParameterFile treat null as failure.
            return null;
        }

        private void OnCloseChanges()
        {
            CloseDialog();
        }

        /// <summary>
        /// Only the reply timeout is stopped here. The delay timer and its handlers are handled by
        /// CloseDialog and DialogClosing.
        /// </summary>
        public override void Dispose()
        {
            _intervalTimeoutTimer.Stop();
            _transfer.Clear();
            base.Dispose();
        }
    }
}
