/*
 * Reads a device's parameter values into a parameter file as one transfer job. Start settles which
 * file to write to, opens a connection through the connection manager and lets the imported
 * listeners veto the job. It then tries to read the whole parameter set as one binary file through
 * the connection's file operations, and falls back to requesting parameters in blocks of ten, with
 * the answers arriving through the ParameterValuesReturn callback. Both paths end in Finish, which
 * settles the result, notifies listeners, saves the file and raises TransferCompleted before
 * Cleanup detaches handlers and terminates the connection. The work runs through asynchronous
 * callbacks that share fields such as _internalState, _retryCounter and the parameter enumerator,
 * so Start returns once the first request is sent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using FenveZa.ActivityShell.Contracts.Application.MEF;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Services.Transfer.TransferManager.Strings;
using FenveZa.Common.Files;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Parameters.Values;
using FenveZa.Slots;
using FenveZa.Transfers;
using NLog;
using SR = FenveZa.Services.Transfer.TransferManager.Strings.SR;

namespace FenveZa.Services.Transfer.TransferManager
{
    /// <summary>
    /// Uploads parameters from a drive to a file.
    /// </summary>
    public sealed class ParameterUploader : ITransferJob, IConnectionProvider, IConnectionSettingsProvider, ISelfComposingPart, INotifyPropertyChanged
    {
        /// <summary>
        /// The logger instance.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Raised from the State setter, and only when the state actually changes.
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// Raised near the end of Finish, before Cleanup drops the connection; it is not raised
        /// when a listener cancels the job in Start.
        /// </summary>
        public event EventHandler TransferCompleted;
        /// <summary>
        /// Carries either byte progress from the binary file read or a percentage of requested
        /// parameters in block mode.
        /// </summary>
        public event EventHandler<TransferProgressEventArgs> ProgressChanged;
        public event EventHandler<TransferPreviewEventArgs> PreviewCompleted;

        #region Imported Variables

        /// <summary>
        /// Imported list of listeners.
        /// </summary>
        [ImportMany]
        public List<Lazy<IParameterFileTransferListener>> Listeners;

        #endregion

        #region Constructors

        /// <summary>
        /// Every other constructor chains here, so Listeners and the imported connection manager
        /// are filled before use; Start and Finish iterate Listeners without a null check.
        /// </summary>
        public ParameterUploader()
        {
            this.ComposePart();  // Ensure we import the objects we need to function.
        }

        /// <summary>
        /// Uploads into a parameter file object that already exists; with _parameterFileName null,
        /// Start writes into that object as given. Null settings are resolved from the device
        /// later, in PrepareConnectionToDevice.
        /// </summary>
        public ParameterUploader(IDevice device, IParameterFile parameterFile, ConnectionSettings connectionSettings) : this()
        {
            _device = device;
            this._parameterFile = parameterFile;
            this._parameterFileName = null;
            this._targetConnectionSettings = connectionSettings;
        }

        // The connection settings are taken from the device when the upload starts.
        public ParameterUploader(IDevice device, IParameterFile parameterFile) : this(device, parameterFile, null)
        {
        }

        /// <summary>
        /// Uploads into a file named by path. Start loads the file when it exists and loads
        /// successfully, and otherwise creates a new file at that path. Only this constructor sets
        /// the readonly _parameterFileName.
        /// </summary>
        public ParameterUploader(IDevice device, string parameterFile, ConnectionSettings connectionSettings) : this()
        {
            _device = device;
            this._targetConnectionSettings = connectionSettings;
            this._parameterFileName = parameterFile;
            this._parameterFile = null;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Picks the first text that applies: an explicit title, then the connection slot, then the
        /// device family check, then the device name, then the plain upload title.
        /// </summary>
        public string Title
        {
            get
            {
                if (!string.IsNullOrEmpty(_title))
                    return _title;

                if (_targetConnectionSettings != null)
                {
                    // Slot 0 is shown as the drive itself, any higher slot number as that slot.
                    // With slot 2, SlotNSource is formatted with 2 and then placed inside
                    // ParameterUploadTitleWithSource.
                    return _targetConnectionSettings.Address.Slot > 0
                               ? string.Format(SR.ParameterUploadTitleWithSource,
                                               string.Format(SR.SlotNSource,
                                                             _targetConnectionSettings.Address.Slot))
                               : string.Format(SR.ParameterUploadTitleWithSource,
                                               SR.DriveSource);
                }

                // Same family test that Start uses to take the defaults path through StartSafety;
                // the title then uses the SkipWithSource text.
                if (_device?.Classifier?.Family.Value == 500)
                {
                    return string.Format(SR.SkipWithSource, _device.Classifier.DeviceName);
                }

                return _device != null && _device.Classifier != null
                           ? string.Format(SR.ParameterUploadTitleWithSource, _device.Classifier.DeviceName)
                           : SR.ParameterUploadTitle;
            }
            set { _title = value; }
        }

        public TransferType Type
        {
            get { return TransferType.ParameterUpload; }
            // The job kind is fixed, so the setter rejects any assignment.
            set { throw new InvalidOperationException("Type cannot be changed"); }
        }

        public TransferDirection Direction
        {
            get { return TransferDirection.DriveToPc; }
        }

        public long Size { get; set; }

        public Uri ImageSource { get; set; }

        public string Category
        {
            get { return SR.ParameterTransferJobCategory; }
            set { throw new InvalidOperationException("Category cannot be changed"); }
        }

        /// <summary>
        /// Only toggles between NotStarted and Disabled. Setting false while Running, or true while
        /// Completed, changes nothing.
        /// </summary>
        public bool IsEnabled
        {
            get { return _state != TransferState.Disabled; }
            set
            {
                // Disabling is allowed only before the job has started.
                if (!value && _state == TransferState.NotStarted)
                {
                    State = TransferState.Disabled;
                    return;
                }

                if (value && _state == TransferState.Disabled)
                {
                    State = TransferState.NotStarted;
                }
            }
        }

        /// <summary>
        /// Fixed capabilities: the job runs in the foreground, cannot move to the background and
        /// always accepts a cancel request, which Cancel then checks against the state.
        /// </summary>
        public bool StartInBackground
        {
            get { return false; }
        }

        public bool CanGoToBackground
        {
            get { return false; }
        }

        public bool CanCancel
        {
            get { return true; }
        }

        public TransferResult Result
        {
            get { return _result; }

            // PropertyChanged fires only on a real change, so setting the same result twice
            // notifies once.
            private set
            {
                if (value == _result) 
                    return;

                _result = value;
                OnPropertyChanged("Result");
            }
        }

        /// <summary>
        /// Replaced with a new list by each Start. Failures and warnings collect here, and Finish
        /// reads it to decide whether a success becomes a warning.
        /// </summary>
        public TransferResultItemList TransferResultList { get; private set; }

        /// <summary>
        /// Gets the current state of the job.
        /// </summary>
        public TransferState State
        {
            get { return _state; }
            // Internal so only the job and its assembly drive the state machine. StateChanged
            // fires before PropertyChanged.
            internal set
            {
                if (_state != value)
                {
                    _state = value;
                    if(StateChanged != null)
                    {
                        StateChanged(this, EventArgs.Empty);
                    }
                    OnPropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// Set only on a connection failure in Start and back to OperationInProgress in Reset.
        /// </summary>
        public ValueStatus StatusCode { get; private set; }

        /// <summary>
        /// Null before the connection is prepared, after Cleanup and throughout the StartSafety
        /// path.
        /// </summary>
        public IConnection Connection
        {
            get { return _deviceConnection; }
        }

        /// <summary>
        /// Returns the same field as ConnectionSettings, which PrepareConnectionToDevice may fill
        /// from the device.
        /// </summary>
        public ConnectionSettings Settings
        {
            get { return _targetConnectionSettings; }
        }

        /// <summary>
        /// Gets the time taken by the job (excludes time spent in the queue, only time the job is active).
        /// </summary>
        public TimeSpan TimeTaken { get; private set; }

        public int QueueId { get; set; }

        /// <summary>
        /// Gets or sets a lets you know which option is being uploaded in case this is a compound transfer
        /// </summary>
        public ICompoundTransferJob Parent { get; set; }

        /// <summary>
        /// When the job was built from a file path, Start replaces whatever is set here with a
        /// loaded or newly created file.
        /// </summary>
        public IParameterFile ParameterFile
        {
            get { return _parameterFile; }
            set { _parameterFile = value; }
        }

        public IDevice Device
        {
            get { return _device; }
            set { _device = value; }
        }

        public ConnectionSettings ConnectionSettings
        {
            get { return _targetConnectionSettings; }
            set { _targetConnectionSettings = value; }
        }

        /// <summary>
        /// If still null when Start runs, Start assigns a default options object, so the stateful
        /// methods can read it without a check.
        /// </summary>
        public ParameterTransferOptions TransferOptions
        {
            get { return _transferOptions; }
            set { _transferOptions = value; }
        }

        #endregion

        #region Public API
        /// <summary>
        /// Overwrites device, file and settings, then starts. A file path given to a constructor
        /// still wins, because Start replaces _parameterFile when _parameterFileName is set.
        /// </summary>
        public bool UploadFromDevice(IDevice device, IParameterFile parameterFile, ConnectionSettings connectionSettings)
        {
            _device = device;
            _parameterFile = parameterFile;
            _targetConnectionSettings = connectionSettings;
            return Start();
        }

        /// <summary>
        /// Does no work and returns false.
        /// </summary>
        public bool Preview()
        {
            return false;
        }

        /// <summary>
        /// Cancels the upload job.
        /// </summary>
        public bool Cancel()
        {
            // Only a running job can be cancelled. The request only sets Cancelling; the running
            // path later sees that state and ends the job.
            if (State != TransferState.Running) 
                return false;

            State = TransferState.Cancelling;

            // The device read is aborted only after the first progress event has moved the state
            // to UploadingBinaryFile. Before that, the read keeps going and Cancelling is seen
            // later by RequestNextParameterBlock and Finish.
            if(_internalState == InternalStates.UploadingBinaryFile)
            {
                _fileOps.CancelTransfer();
            }

            return true;
        }

        /// <summary>
        /// Only a finished or cancelled job can be reset; after this it is NotStarted and Start can
        /// run it again.
        /// </summary>
        public void Reset()
        {
            if (_state != TransferState.Completed && _state != TransferState.Cancelled)
                return;

            this.Result = TransferResult.None;
            this.StatusCode = ValueStatus.OperationInProgress;
            TransferResultList?.Clear();
            this.State = TransferState.NotStarted;
        }

        public bool Start()
        {
            bool retValue = false;

            // Running is set first, so Cancel is accepted from this point on.
            State = TransferState.Running;
            _startTime   = DateTime.Now;
            _hadWarnings = false;

            // The retry count and the result list are fresh for each run.
            _retryCounter = 0;
            this.TransferResultList = new TransferResultItemList();

            if(_transferOptions == null) 
                _transferOptions = new ParameterTransferOptions();

            Log.Info("Starting parameter upload job");

            if (_parameterFileName != null)
            {
                // Try to load from the specified file.
                _parameterFile = new ParameterFile();

                if(File.Exists(_parameterFileName))
                {
                    // A file that exists but fails to load is replaced by a new file created at
                    // the same path. Only the branch for a missing file copies the device
                    // classifier into the new file.
                    if (_parameterFile.Load(_parameterFileName) != ParameterFileStatus.Success)
                    {
                        _parameterFile = new ParameterFile();
                        _parameterFile.Create(_parameterFileName);
                    }
                }
                else
                {
                    _parameterFile = new ParameterFile();
                    _parameterFile.Create(_parameterFileName);
                    _parameterFile.Classifier = _device.Classifier;
                }
            }

            // Tells Finish to save the file once the job ends, whatever the result.
            _saveParameterFile = true;

            // Devices of this family skip the connection entirely. StartSafety fills in default
            // values and finishes synchronously, so true here means the job has already completed.
            if (_device?.Classifier?.Family.Value == 500)
            {
                StartSafety();
                return true;
            }

            // Without a connection, the job ends here as a failed, completed job. Listeners are
            // not called and the file is not saved.
            if(!PrepareConnectionToDevice())
            {
                this.TransferResultList.Add(new TransferResultItem(TransferResult.Fail, ValueStatus.SerialCommunicationError, SR.ConnectionFailed) { DeviceAddress = this._targetConnectionSettings.Address.ToString() });
                this.Result = TransferResult.Fail;
                this.State = TransferState.Completed;
                this.StatusCode = ValueStatus.OperationTimedOut;
                return false;
            }

            // Raise notification of start of file transfer.
            var eventArgs = new ParameterFileTransferEventArgs(this, _parameterFile, _deviceConnection, _device.SlotNumber);

            // Each listener may set Cancel in the shared event args. An exception from one
            // listener is logged and the loop moves on to the next.
            foreach(var listener in Listeners)
            {
                try
                {
                    listener.Value.Starting(this, eventArgs);
                    if(eventArgs.Cancel) // Check if the listener wants us to cancel
                    {
                        Log.Info("Job listener requested job cancellation.");

                        if(eventArgs.CancelReason != null)
                        {
                            this.TransferResultList.Add(eventArgs.CancelReason);
                        }

                        // A listener's result is kept only if it is Cancelled or Fail. For
                        // example, Cancel with Result Success becomes Fail with state Completed.
                        this.Result = eventArgs.Result;

                        if ((this.Result != TransferResult.Cancelled) && (this.Result != TransferResult.Fail))
                        {
                            this.Result = TransferResult.Fail;
                        }

                        this.State = (this.Result == TransferResult.Cancelled) ? TransferState.Cancelled : TransferState.Completed;
                        // Cleanup is called without Finish, so this path neither saves the file
                        // nor raises TransferCompleted.
                        this.Cleanup();
                        return false;
                    }
                } 
                catch(Exception ex)
                {
                    Log.Warn(ex, "Job listener threw an exception. Ignoring. " + listener.Value.GetType());
                }
            }

            // Preferred and BinaryFileOnly both try the binary file first. If the binary read
            // cannot start, the next line falls back to block mode whichever method was chosen.
            if(_transferOptions.Method == ParameterTransferMethod.Preferred || _transferOptions.Method == ParameterTransferMethod.BinaryFileOnly)
            {
                retValue = InitiateBinaryFileUpload();
            }

            if(!retValue) retValue = InitiateBlockParameterTransfer();

            // Neither transfer could start, so the job completes as failed straight away.
            if (!retValue)
            {
                this.TransferResultList.Add(new TransferResultItem(TransferResult.Fail, ValueStatus.SerialCommunicationError, SR.FailedToStartTransfer) { DeviceAddress = this._targetConnectionSettings.Address.ToString() });
                this.Result = TransferResult.Fail;
                this.State = TransferState.Completed;
            }

            // True only means a first request went out; the outcome arrives later through the
            // file-transfer or parameter-value callbacks.
            return retValue;
        }

        #endregion

        #region Stateful Methods
        /// <summary>
        /// Starts an asynchronous read of the device's all-parameters file into a local temporary
        /// file. The same temporary path is reused across retries until ProcessUploadedBinaryFile
        /// clears it.
        /// </summary>
        private bool InitiateBinaryFileUpload()
        {
            string deviceFilePath = DeviceFilePaths.AllParametersFile;

            if(string.IsNullOrEmpty(_binaryParameterFile))
            {
                _binaryParameterFile = Path.GetTempFileName();
            }

            Log.Info("Starting binary file upload. SourceFile={0}, DestinationFile={1}", deviceFilePath, _binaryParameterFile);
            // Stays at TryingBinaryFile until the first progress event, which is what Cancel
            // checks before aborting the read.
            _internalState = InternalStates.TryingBinaryFile;

            // _fileOps is cached after the first call, so retries reuse the existing handlers and
            // do not subscribe twice; Cleanup clears it.
            if(_fileOps == null)
            {
                _fileOps = _deviceConnection.FileOperations;

                // For drives the file ops should always be available.
                if(_fileOps == null)
                {
                    return false;
                }

                _fileOps.FileTransferComplete += OnFileTransferComplete;
                _fileOps.FileTransferProgressChanged += OnFileTransferProgressChanged;
            }

            // Returns whether the read request started; completion is reported through
            // OnFileTransferComplete.
            return _fileOps.ReadFile(deviceFilePath, _binaryParameterFile, FileReadWriteOptions.Default);
        }

        /// <summary>
        /// Converts the downloaded raw file into the device's slot of _parameterFile. Any exception
        /// becomes ConversionError. When both the device and the reference set are null, nothing is
        /// added and Failed is returned.
        /// </summary>
        private ParameterFileStatus ProcessUploadedBinaryFile()
        {
            ParameterFileStatus importResult = ParameterFileStatus.Failed;

            try
            {
                var convertedFile = new RawParameterFile(_binaryParameterFile);

                // Decide how to add the parameters.
                if (_device != null)
                {
                    Log.Info("Adding upload parameters to file. Slot={0}", _device.SlotNumber);
                    importResult = convertedFile.AddToParameterFile(_parameterFile, _device, _device.SlotNumber);
                }
                else if(_referenceParameterSet != null)
                {
                    // The throw is caught below, so this case also returns ConversionError.
                    throw new NotImplementedException(SR.UnsupportedUploadException);
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex, "Binary file converter threw an exception");
                return ParameterFileStatus.ConversionError;
            }
            finally
            {
                // Delete the file if required.
                if (!_transferOptions.KeepIntermediateFiles)
                {
                    try
                    {
                        File.Delete(_binaryParameterFile);
                    }
                    catch
                    {
                    }
                }

                // Cleared even when the file is kept, so the next binary attempt gets a new
                // temporary file.
                _binaryParameterFile = String.Empty;
            }

            return importResult;
        }

        /// <summary>
        /// Decides what happens after a binary read ends: finish, fall back to block mode, retry
        /// the read, or give up. finalResult stays Fail unless the downloaded file converts
        /// successfully.
        /// </summary>
        private void OnFileTransferComplete(object sender, TransferCompleteEventArgs e)
        {
            Log.Trace("Binary file upload response. Status={0}, FileStatus={1}, TimeTaken={2}", e.Status, e.FileStatus, e.TimeTaken);
            bool goToBlockMode = false;
            TransferResult finalResult = TransferResult.Fail;

            // Read and conversion both succeeded; any conversion failure still falls back to
            // reading parameters one block at a time.
            if(e.Status == FileTransferStatus.Ok && e.FileStatus == FileStatus.Successful)
            {
                if(ProcessUploadedBinaryFile() == ParameterFileStatus.Success)
                {
                    finalResult = TransferResult.Success;
                }
                else
                {
                    Log.Info("Binary parameter file processing failed. Falling back to parameter mode.");
                    goToBlockMode = true;
                }
            }
            else if(e.Status == FileTransferStatus.Ok && e.FileStatus != FileStatus.Successful)
            {
                Log.Warn("Binary parameter file not available {0}. Falling back to parameter mode.", e.FileStatus);
                goToBlockMode = true;
            }
            else if(e.Status == FileTransferStatus.Timeout || (e.Status == FileTransferStatus.DriveSpecificError && _retryCounter > 0))
            {
                Log.Warn("Binary parameter file upload failed. Status={0}, FileStatus={1}", e.Status, e.FileStatus );
                _retryCounter++;
                // Only has an effect if a binary progress event has already stored progress
                // arguments.
                RaiseFileTransferProgressChanged(TransferProgressState.IncrementComplete);

                if (e.Status == FileTransferStatus.DriveSpecificError && (byte)e.FileStatus == 0xF1)
                {
                    // Drive has hit a max file descriptor limit - likely due to not closing a previous file (from timeout - graceful close not requested).
                    // Max open file handles = 1, file handles are shared between RO/WO, max 4 file transfers per minute.
                    // Delay by 500ms to allow it to close, which should ENSURE a minute of windows. (460ms would guarantee if phase offsets were in our favour)
                    Log.Trace("Drive reports too many files opened. Stale file handle from timeout? Pausing for a bit.");
                    Thread.Sleep(500);
                }

                // With FailureThreshold 2, the first and second failures retry and the third
                // (counter 3 > 2) stops. StepThroughEachParameter never stops here and keeps
                // retrying the binary read.
                if(_transferOptions.FailureBehaviour != FailureBehaviour.StepThroughEachParameter && _retryCounter > _transferOptions.FailureThreshold)
                {
                    if(e.Status == FileTransferStatus.Timeout)
                    {
                        Log.Warn("Binary parameter file read failed due to timeout. Falling back.");
                        goToBlockMode = true;
                    }
                    else
                    {
                        Log.Warn("Binary parameter file read failed (FileStatus={0}). Giving up.", e.FileStatus);
                        RaiseFileTransferProgressChanged(TransferProgressState.Failed);
                        var resultItem = new TransferResultItem(
                            TransferResult.Fail,
                            ValueStatus.OperationTimedOut,
                            SR.TimeoutReadingParFile)
                        {
                            DeviceAddress = this._targetConnectionSettings.Address.ToString(), 
                            DeviceIdentifier =
                                _device != null && _device.Classifier != null
                                    ? _device.Classifier.DeviceName
                                    : null
                        };

                        TransferResultList.Add(resultItem);
                    }
                }
                else
                {
                    Log.Warn(String.Format("Retrying binary parameter file read ({0})...", _retryCounter));

                    // Retry using the same method..
                    if(InitiateBinaryFileUpload()) return;
                }
            }
            else
            {
                Log.Warn("Binary parameter file read failed (Status={0}, FileStatus={1}). Falling back to parameter mode.", e.Status, e.FileStatus);
                goToBlockMode = true;
            }

            if (goToBlockMode)
            {
                InitiateBlockParameterTransfer();
            }
            else
            {
                Finish(finalResult);
            }
        }

        /// <summary>
        /// The first progress event marks the read as under way, which makes it cancellable, and
        /// clears the retry count, because data is flowing.
        /// </summary>
        private void OnFileTransferProgressChanged(object sender, TransferProgressEventArgs e)
        {
            if (_internalState == InternalStates.TryingBinaryFile)
            {
                _internalState = InternalStates.UploadingBinaryFile;
            }

            _retryCounter = 0;
            Log.Trace("File upload progressing... bytes transferred: {0}", e.BytesTransferred);
            // Stored so later calls to RaiseFileTransferProgressChanged can reuse the last known
            // size and timing.
            _transferProgressEventArgs = new TransferProgressEventArgs(e.Progress, e.FileSize, e.BytesTransferred, e.EstimatedRemainingTime);
            RaiseFileTransferProgressChanged(TransferProgressState.None);
        }

        /// <summary>
        /// Does nothing until a binary progress event has stored arguments. A Failed state swaps
        /// them for a fresh 100 percent argument before raising the event.
        /// </summary>
        private void RaiseFileTransferProgressChanged(TransferProgressState state)
        {
            if (_transferProgressEventArgs == null) return;
            
            if (state == TransferProgressState.Failed)
            {
                _transferProgressEventArgs = new TransferProgressEventArgs(100);
            }
            _transferProgressEventArgs.ProgressState = state;
            
            if (ProgressChanged != null)
            {
                ProgressChanged(this, _transferProgressEventArgs);
            }
        }
        /// <summary>
        /// Switches to reading parameters in blocks of MaxParametersInRequest, using the device's
        /// own parameter list as the reference when none is set. The total counts every parameter
        /// in that list before any filter runs.
        /// </summary>
        private bool InitiateBlockParameterTransfer()
        {
            // Each answer to RequestValues comes back through this handler, which then asks for
            // the next block, so the loop continues without a caller thread.
            _deviceConnection.ParameterValuesReturn += OnParameterValuesReturn;

            if (_referenceParameterSet == null)
            {
                _referenceParameterSet = _device;
            }

            if (_referenceParameterSet == null)
            {
                throw new NotSupportedException("Cannot perform parameter upload without a reference parameter set.");
            }

            _internalState = InternalStates.DirectParameterMode;
            _parameters = new List<IParameter>(100);
            _numberOfParametersTotal = _referenceParameterSet.Parameters.Count();
            // The enumerator lives in a field so each block continues where the previous one
            // stopped.
            _parameterEnumerator = _referenceParameterSet.Parameters.GetEnumerator();
            _requestedParameters = new List<ParameterNumber>(MaxParametersInRequest);

            Log.Info("Starting block parameter upload. #pars={0}", _numberOfParametersTotal);

            return RequestNextParameterBlock();
        }

        /// <summary>
        /// Fills the next block with up to 10 parameters that pass the filters; skipped parameters
        /// do not count toward the 10. With 25 readable parameters the blocks are 10, 10 and 5,
        /// then an empty block completes the job.
        /// </summary>
        private bool RequestNextParameterBlock()
        {
            bool requestSent = true;
            int parametersInThisBlock = 0;

            _requestedParameters.Clear();

            // Start building the next block request.
            while(parametersInThisBlock < MaxParametersInRequest && _parameterEnumerator.MoveNext())
            {
                var parameter = _parameterEnumerator.Current;

                // Exclude parameter 0 if required.
                if(parameter.Number == 0 && _transferOptions.ExcludeParameterZero) 
                    continue;

                // Exclude read-only parameters if required.
                if(_transferOptions.ExcludeReadOnlyParameters && !parameter.Writeable) 
                    continue;

                //If we are set to exclude non-cloneable parameters, then do so
                if (_transferOptions.ExcludeNonCloneableParameters && !parameter.Cloneable)
                    continue;

                // Skip parameters that we can't read (shouldn't happen most of the time, except for hardware-specific pars
                // where the parameter set differs from the opened drive.
                if(!parameter.Readable)
                    continue;

                // Add parameter to the block.
                _requestedParameters.Add(new ParameterNumber(parameter.MenuNumber, parameter.Number));
                parametersInThisBlock++;
            }

            // Progress counts parameters when they are requested, not when their values return.
            RaiseProgressChangedForParameterTransfer(parametersInThisBlock);

            // An empty block, from an exhausted enumerator, or a Cancelling state ends the loop.
            // CompleteParameterTransfer skips writing when cancelling, and Finish turns Success
            // into Cancelled.
            if (parametersInThisBlock > 0 && _state != TransferState.Cancelling)
            {
                // Send the request.
                requestSent = _deviceConnection.RequestValues(_requestedParameters);
            }
            else
            {
                CompleteParameterTransfer();
            }

            // True also when the transfer completes instead of sending a request.
            return requestSent;
        }

        // Called if we hit a timeout that can be retried. Will fail and return if the previous
        // request didn't get sent (unlikely) because we hit a low-level send exception.
        private bool ResendParameterBlockRequest()
        {
            // Resends the block just built; _requestedParameters is cleared only when the next
            // block is built.
            return _requestedParameters != null && _requestedParameters.Count > 0 && _deviceConnection.RequestValues(_requestedParameters);
        }

        /// <summary>
        /// Writes the collected values into the file slot that matches the device's slot number,
        /// then finishes with Success. While cancelling, nothing is written but Finish still runs.
        /// </summary>
        private void CompleteParameterTransfer()
        {
            if(_state != TransferState.Cancelling)
            {
                Log.Info("Completed parameter transfer.");
                // Get or add the drive slots.
                var slot = _parameterFile.Slot(_device.SlotNumber);

                // A missing slot is added as an option only for slot numbers above zero. A missing
                // slot 0 is logged and the method returns before Finish is reached.
                if ((slot == null) && ((_device.SlotNumber > 0)))
                {
                    slot = _parameterFile.AddOption(_device.SlotNumber, _device.Classifier);
                }
                else if (slot != null)
                {
                    // Set device parameters in the file.
                    slot.Classifier = _device.Classifier;
                    slot.Model = _device.Model;
                    slot.Mode = _device.Mode;
                    slot.Region = _device.Region;
                }
                else
                {
                    Log.Error("Unable to get device slot within parameter file.");
                    return;
                }
                
                ((IModifiableParameterSet)slot).Clear();
                slot.AddParameters(_parameters);
            }

            Finish(TransferResult.Success);
        }

        /// <summary>
        /// Called when a block parameter request completes.
        /// </summary>
        /// <param name="results"></param>
        private void OnParameterValuesReturn(IDictionary<ParameterNumber, PValue> results)
        {
            bool abortUpload = false;

            // The whole block counts as timed out when its first entry reports OperationTimedOut.
            if(results.Count > 0 && results.First().Value.Status == ValueStatus.OperationTimedOut)
            {
                // Timeout in block read.
                Log.Warn("Timeout in block read. FailureBehaviour={0}, retry counter={1}", _transferOptions.FailureThreshold, _retryCounter);
                // Abort stops on the first timeout and never increments the counter. Otherwise the
                // counter rises, and with FailureThreshold 3 the fourth consecutive timeout
                // aborts, because every completed block resets the counter.
                if(_transferOptions.FailureBehaviour == FailureBehaviour.Abort || ++_retryCounter > _transferOptions.FailureThreshold)
                {
                    // Abort.
                    abortUpload = true;
                }
                else
                {
                    // Retry the block or step through..
                    if(_transferOptions.FailureBehaviour == FailureBehaviour.StepThroughEachParameter)
                    {
                        // Create a result item showing which parameters were not read.
                        var keys = results.Keys.Select(k => ParameterNumber.Format(k.Menu, k.Parameter, ParameterNumberFormat.MenuDotParameter)).ToArray();
                        var parsString = String.Join(", ", keys);

                        var resultItem = new TransferResultItem(
                            TransferResult.Fail,
                            ValueStatus.OperationTimedOut,
                            String.Format(SR.TimeoutReadingParameters, parsString))
                                             {
                                                 DeviceAddress = this._targetConnectionSettings.Address.ToString(), 
                                                 DeviceIdentifier = _device != null && _device.Classifier != null ? _device.Classifier.DeviceName : null
                                             };

                        TransferResultList.Add(resultItem);
                    }
                    else
                    {
                        Log.Info("Retrying parameter block request");
                        RaiseProgressChangedForParameterTransfer(0, TransferProgressState.IncrementComplete);

                        // On a successful resend, the answer arrives in this handler again, so
                        // nothing more is done now.
                        if(ResendParameterBlockRequest())
                        {
                            return;
                        }

                        // Next request couldn't be sent. Cancel with a fail.
                        abortUpload = true;
                    }
                }
            }
            else
            {
                foreach(KeyValuePair<ParameterNumber, PValue> item in results)
                {
                    // Only successful values become Parameter objects for the file.
                    if(item.Value.Status == ValueStatus.Success)
                    {
                        Parameter param = new Parameter(item.Key.Menu, item.Key.Parameter) { Value = item.Value };
                        _parameters.Add(param);
                    }
                    else
                    {
                        Log.Trace("Parameter read failure " + item);
                        // NotImplemented failures are dropped without a result item. Any other
                        // failure adds a warning and sets _hadWarnings, which Finish uses.
                        if (item.Value.Status != ValueStatus.NotImplemented)
                        {
                            var resultItem = new TransferResultItem(
                                TransferResult.Warning,
                                item.Value.Status,
                                String.Format(SR.ParameterReadFail, item.Key.Menu, item.Key.Parameter, item.Value.Status))
                                                 {
                                                     DeviceAddress = this._targetConnectionSettings.Address.ToString(), 
                                                     DeviceIdentifier = _device != null && _device.Classifier != null ? _device.Classifier.DeviceName : null
                                                 }; // Failed to read parameter m.p

                            TransferResultList.Add(resultItem);
                            _hadWarnings = true;
                        }
                    }
                }
            }

            // Records a timeout failure, raises Failed progress and finishes the job as failed.
            if (abortUpload)
            {
                Log.Info("Aborting parameter transfer");
                var resultItem = new TransferResultItem(
                    TransferResult.Fail,
                    ValueStatus.OperationTimedOut,
                    SR.FailedTimeout)
                                     {
                                         DeviceAddress = this._targetConnectionSettings.Address.ToString(), 
                                         DeviceIdentifier = _device != null && _device.Classifier != null ? _device.Classifier.DeviceName : null
                                     }; // Timeout (Failed to read parameters)

                TransferResultList.Add(resultItem);
                RaiseProgressChangedForParameterTransfer(0, TransferProgressState.Failed);
                Finish(TransferResult.Fail);
            }
            else
            {
                // A completed block clears the retry count before the next request.
                _retryCounter = 0;
                RequestNextParameterBlock();
            }
        }

        /// <summary>
        /// Adds the delta to the running count and reports count * 100 / total, capped at 100. With
        /// 250 total and 30 requested: 3000 / 250 = 12 percent. A delta of -1 forces 100, and
        /// nothing is raised while the total is zero.
        /// </summary>
        private void RaiseProgressChangedForParameterTransfer(
            int deltaParametersChanged,
            TransferProgressState transferProgressState = TransferProgressState.None)
        {
            _numberOfParametersTransferred += deltaParametersChanged;

            if (ProgressChanged != null && _numberOfParametersTotal > 0)
            {
                var progress = deltaParametersChanged == -1 ? 100 : Math.Min((_numberOfParametersTransferred * 100) / _numberOfParametersTotal, 100);

                ProgressChanged(this, new TransferProgressEventArgs(progress) { ProgressState = transferProgressState });

            }
        }

        /// <summary>
        /// Releases what the run acquired and can be called when no connection exists. The
        /// temporary binary file is deleted unless kept, and handlers are detached before the
        /// connection is terminated, so late callbacks do not reach this job.
        /// </summary>
        private void Cleanup()
        {
            if (!String.IsNullOrEmpty(_binaryParameterFile) && !_transferOptions.KeepIntermediateFiles)
            {
                try
                {
                    File.Delete(_binaryParameterFile);
                }
                catch
                {
                }
            }

            if(_deviceConnection != null)
            {
                _deviceConnection.ParameterValuesReturn -= OnParameterValuesReturn;

                if(_fileOps != null)
                {
                    _fileOps.FileTransferComplete -= OnFileTransferComplete;
                    _fileOps.FileTransferProgressChanged -= OnFileTransferProgressChanged;
                    _fileOps = null;
                }

                _deviceConnection.Terminate();
                _deviceConnection = null;
            }

            _internalState = InternalStates.Idle;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Fills missing settings first from the connection the device reads values through,
        /// otherwise from the device as a settings provider. It returns false when no settings are
        /// found or the new connection reports an error.
        /// </summary>
        private bool PrepareConnectionToDevice()
        {
            // Device or device connection
            if(_targetConnectionSettings == null && _device != null)
            {
                if(_device.ValueProvider is IConnection)
                {
                    var tmp = (IConnection)_device.ValueProvider;
                    _targetConnectionSettings = tmp.Settings;
                }
                else if(_device is IConnectionSettingsProvider)
                {
                    this._targetConnectionSettings = ((IConnectionSettingsProvider) _device).Settings;
                }
            }

            if(_targetConnectionSettings == null)
            {
                return false;
            }

            if(_connectionManager == null)
            {
                // Used only when the MEF import left the field null.
                _connectionManager = IoC.GetInstance<IConnectionManager>();
            }

            IConnection connection = _connectionManager.GetConnection(_targetConnectionSettings, InitialConnectionState.Started, ConnectionOptions.TransactionallySafe);

            // A connection in error is stopped and not kept, so Cleanup has nothing to terminate.
            if (connection.Status == ConnectionStatus.Error)
            {
                connection.Stop();
                return false;
            }
            else
            {
                _deviceConnection = connection;
            }

            return true;
        }

        /// <summary>
        /// Fills the slot with each parameter's default value, taken from a basic device built from
        /// the same classifier; no connection is made. It records a Success item with status
        /// NotSupported to say the values were not uploaded, then completes through
        /// CompleteParameterTransfer.
        /// </summary>
        private void StartSafety()
        {
            Log.Debug($"Creating defaulted source parameters for {_device?.Classifier?.DeviceName} in slot {_device?.SlotNumber}.");

            var deviceManager = IoC.GetInstance<FenveZa.Services.Devices.IDeviceManager>();

            var device = deviceManager.CreateBasicDevice(_device.Classifier);

            int parameterNumber = device.Parameters.Count();
            _parameters = new List<IParameter>(parameterNumber);

            foreach(var mdp in device.Parameters)
            {
                Parameter param = new Parameter(mdp.MenuNumber, mdp.Number) { Value = mdp.Default };
                _parameters.Add(param);
            }

            string connectionAddress = null;
            // The address is reported only when the device reads values through a connection;
            // otherwise it stays null.
            if (_device.ValueProvider is IConnection connection)
            {
                connectionAddress = connection.Settings.Address.ToString();
            }

            this.TransferResultList.Add(new TransferResultItem(
                TransferResult.Success,
                ValueStatus.NotSupported,
                SR.SafetyNotUploaded)
            {
                DeviceAddress = connectionAddress,
                DeviceIdentifier = _device?.Classifier?.DeviceName
            });

            // Finish turns a success into a warning only if a Warning item exists. This item is
            // Success, so on this path the result stays Success.
            _hadWarnings = true;
            CompleteParameterTransfer();
        }

        /// <summary>
        /// Ends the job on every path except the early returns in Start. Cancel during block mode,
        /// for example, leads to Finish(Success) while Cancelling: the result becomes Cancelled,
        /// the state Cancelled, listeners are skipped and the file is still saved.
        /// </summary>
        private void Finish(TransferResult result)
        {
            _internalState = InternalStates.Idle;

            // A Fail result is kept even while cancelling, but the state below still becomes
            // Cancelled.
            if (result == TransferResult.Success && _state == TransferState.Cancelling)
            {
                result = TransferResult.Cancelled;
            }
            else if (result == TransferResult.Success && _hadWarnings)
            {
                // Promote from success to warning if there's any warnings.
                result = TransferResultList.Any(x => x.Result == TransferResult.Warning) ? TransferResult.Warning : TransferResult.Success;
            }

            Result = result;
            // Cancelling always ends as Cancelled; every other state ends as Completed.
            State = (_state == TransferState.Cancelling) ? TransferState.Cancelled : TransferState.Completed;

            Log.Info("Parameter transfer job completed. State={0}, Result={1}", State, Result);

            // Notify listeners.
            if (State != TransferState.Cancelled)
            {
                ParameterFileTransferEventArgs eventArgs = new ParameterFileTransferEventArgs(this, _parameterFile, _deviceConnection, _device.SlotNumber) { Result = result };

                foreach (var listener in Listeners)
                {
                    try
                    {
                        listener.Value.Finished(this, eventArgs);
                    }
                    catch (Exception ex)
                    {
                        Log.Warn(ex, "Job listener threw an exception. Ignoring. " + listener.Value.GetType());
                    }
                }

            }

            // Now save the parameter file.
            if(_saveParameterFile)
            {
                _parameterFile.Save();
            }

            // Record the time taken by the job.
            this.TimeTaken = DateTime.Now - _startTime;

            TransferCompleted?.Invoke(this, EventArgs.Empty);
            // Cleanup runs after TransferCompleted, so handlers of that event can still read
            // Connection.
            Cleanup();
        }

        #endregion

        /// <summary>
        /// Tracks which transfer path is active. Cancel checks only UploadingBinaryFile, and
        /// progress events move TryingBinaryFile to it.
        /// </summary>
        private enum InternalStates
        {
            Idle = 0,
            TryingBinaryFile,
            UploadingBinaryFile,
            DirectParameterMode
        }

        private IDevice _device;

        /// <summary>
        /// Set only by the path constructor; when not null, Start loads or creates the file from
        /// it.
        /// </summary>
        private readonly string _parameterFileName;
        private IParameterFile _parameterFile;
        /// <summary>
        /// Parameter list that drives block mode; set to the device when the block transfer begins.
        /// </summary>
        private IParameters _referenceParameterSet;
        private IEnumerator<IParameter> _parameterEnumerator;
        /// <summary>
        /// The current block, kept so a timed-out block can be resent unchanged.
        /// </summary>
        private List<ParameterNumber> _requestedParameters;
        /// <summary>
        /// Upper bound on parameters per RequestValues call.
        /// </summary>
        private const int MaxParametersInRequest = 10;
        private List<IParameter> _parameters;
        private int _numberOfParametersTotal;
        /// <summary>
        /// Running count of requested parameters, which drives the progress percentage.
        /// </summary>
        private int _numberOfParametersTransferred = 0;

        private IConnection _deviceConnection;
        private ICommsFileOperations _fileOps;
        /// <summary>
        /// Filled by ComposePart through MEF; PrepareConnectionToDevice falls back to IoC if it is
        /// null.
        /// </summary>
        [Import(typeof(IConnectionManager))]
        private IConnectionManager _connectionManager;

        /// <summary>
        /// Temporary path for the binary read; empty between attempts so a new temporary file is
        /// created for the next one.
        /// </summary>
        private string _binaryParameterFile;

        private ConnectionSettings _targetConnectionSettings;

        // Fields
        private int _retryCounter;
        /// <summary>
        /// Set when a parameter read fails or the defaults path runs; Finish then checks the result
        /// list for Warning items.
        /// </summary>
        private bool _hadWarnings;
        /// <summary>
        /// Set by Start so Finish saves the file whatever the outcome.
        /// </summary>
        private bool _saveParameterFile;
        private InternalStates _internalState;
        private ParameterTransferOptions _transferOptions;

        private string _title;
        /// <summary>
        /// Jobs start as NotStarted, which IsEnabled and Reset rely on.
        /// </summary>
        private TransferState _state = TransferState.NotStarted;
        /// <summary>
        /// Last binary progress arguments, reused when retries and failures are reported.
        /// </summary>
        private TransferProgressEventArgs _transferProgressEventArgs;
        private DateTime _startTime;
        private TransferResult _result;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised by the State and Result setters for bound views.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
