/*
 * Downloads parameter values to a device as one queued transfer job. The values come from a
 * parameter file (by object or by path), from a file slot's data, or from a parameter list. Start
 * filters the values against a reference set, opens a connection and lets the imported listeners
 * veto the job. Where the options and target slot allow, it first writes a temporary binary file
 * through the connection's file operations; the completion callback then chooses success, retry or
 * falling back to block mode. Block mode writes at most ten values per request. Finish folds
 * warnings into the result, notifies listeners, raises TransferCompleted and runs Cleanup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using FenveZa.ActivityShell.Contracts.Application.MEF;
using FenveZa.Common.Devices;
using FenveZa.Common.Files;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Database;
using FenveZa.Services.Transfer.TransferManager.Strings;
using FenveZa.Slots;
using FenveZa.Transfers;
using NLog;
using ParameterFileType = FenveZa.Transfers.ParameterFileType;

namespace FenveZa.Services.Transfer.TransferManager
{
    /// <summary>
    /// Acts as a transfer job and as a connection provider. Each constructor overload only stores
    /// one kind of data source; all loading, filtering and connecting is deferred to Start.
    /// </summary>
    public sealed class ParameterDownloader : ITransferJob, IConnectionProvider, IConnectionSettingsProvider, ISelfComposingPart, INotifyPropertyChanged
    {
        private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Filled by MEF composition in the default constructor. Each listener gets Starting before
        /// any data is sent, and Finished after a run that was not cancelled. A listener that
        /// throws is logged and skipped.
        /// </summary>
        [ImportMany]
        public List<Lazy<IParameterFileTransferListener>> Listeners;
        /// <summary>
        /// Upper bound on values per SetValues call in block mode. For example, 25 filtered
        /// parameters go out as blocks of 10, 10 and 5, and then an empty pass ends the loop.
        /// </summary>
        private const int MaxParametersInRequest = 10;

        /// <summary>
        /// Compared with the device classifier's Family value in Start and in Title; a match skips
        /// the transfer entirely.
        /// </summary>
        private const int SafetyFamily = 500;
        /// <summary>
        /// Passed to Classifier.IsOneOf in GetParameterFilter to pick a narrower parameter filter.
        /// </summary>
        private const int M700PlusFamily = 512;

        /// <summary>
        /// Set only by the string constructor; Start loads it into a fresh ParameterFile each run.
        /// </summary>
        private readonly string _parameterFileName;
        private IDevice _device;
        /// <summary>
        /// When non-null at Start, the slot data to download is taken from this file at
        /// _parameterFileSlot.
        /// </summary>
        private IParameterFile _parameterFile;
        /// <summary>
        /// Source of the values to download; Start fails with DeviceDataNull if it is still null
        /// after the file lookup.
        /// </summary>
        private IFileSlotData _fileDataDevice;
        /// <summary>
        /// Slot index inside the parameter file. It also selects the macro target and raw file type
        /// in PrepareBinaryFile.
        /// </summary>
        private int _parameterFileSlot;
        /// <summary>
        /// Looked up by menu and number during filtering to decide writeability, NoDownload and
        /// Cloneable; defaults to the target device.
        /// </summary>
        private IParameters _referenceParameterSet;
        /// <summary>
        /// After Start this holds the filtered list, which block mode enumerates from the start.
        /// </summary>
        private IEnumerable<IParameter> _parameters;
        /// <summary>
        /// Shared across passes of SendParameters, so each block continues where the previous one
        /// stopped.
        /// </summary>
        private IEnumerator<IParameter> _parameterEnumerator;
        /// <summary>
        /// Count of filtered parameters; the divisor for block-mode progress, and zero suppresses
        /// progress events.
        /// </summary>
        private int _numberOfParametersTotal;
        private int _numberOfParametersTransferred;

        /// <summary>
        /// Owned by this job from PrepareConnectionToDevice until Cleanup terminates it and sets it
        /// to null.
        /// </summary>
        private IConnection _deviceConnection;
        /// <summary>
        /// Handlers are attached the first time it is fetched and detached in Cleanup, so retries
        /// never subscribe twice.
        /// </summary>
        private ICommsFileOperations _fileOps;

        /// <summary>
        /// When composition leaves this null, PrepareConnectionToDevice resolves it through IoC.
        /// </summary>
        [Import(typeof(IConnectionManager))]
        private IConnectionManager _connectionManager;

        [Import]
        private IDeviceDatabase _deviceDatabase;

        /// <summary>
        /// Temporary local path of the raw parameter file; deleted in Cleanup unless
        /// KeepIntermediateFiles is set.
        /// </summary>
        private string _binaryParameterFile;
        /// <summary>
        /// Device-side file name chosen in PrepareBinaryFile from the resolved file type and slot.
        /// </summary>
        private string _targetFilename;
        private ConnectionSettings _targetConnectionSettings;
        /// <summary>
        /// Used instead of FileReadWriteOptions.Default only when the target address is a TwinCAT
        /// ADS address.
        /// </summary>
        private FileReadWriteOptions _adsReadWriteOptions = new FileReadWriteOptions() { Timeout = 5000, PostWriteDelay = 2000 };
        /// <summary>
        /// Counts consecutive retryable binary-write failures. Start and every progress event reset
        /// it to zero, so the threshold applies to failures with no progress between them.
        /// </summary>
        private int _retryCounter;
        /// <summary>
        /// Set when any warning or reported write failure occurred; Finish uses it to decide
        /// whether Success becomes Warnings.
        /// </summary>
        private bool _hadWarnings;

        /// <summary>
        /// Tracks which download path is active, so Cancel and CompleteParameterTransfer can act
        /// differently for binary and block mode.
        /// </summary>
        private enum InternalStates
        {
            Idle,
            TryingBinaryFile,
            TransferringBinaryFile,
            DirectParameterMode,
        }
        private InternalStates _internalState;

        /// <summary>
        /// A new job starts Queued; IsEnabled toggles it between Queued and Disabled.
        /// </summary>
        private TransferState _state = TransferState.Queued;
        /// <summary>
        /// Start creates default options when none were assigned, so later code never reads a null
        /// here.
        /// </summary>
        private ParameterTransferOptions _transferOptions;
        private string _title;
        /// <summary>
        /// Last progress reported by the file operations. It stays null until the first binary
        /// progress event, and RaiseFileTransferProgressChanged does nothing while it is null.
        /// </summary>
        private TransferProgressEventArgs _transferProgressEventArgs;
        /// <summary>
        /// Taken in Start; Finish subtracts it from the current time to get TimeTaken.
        /// </summary>
        private DateTime _startTime;
        private TransferResult _result;

        public event EventHandler StateChanged;
        public event EventHandler TransferCompleted;
        public event EventHandler<TransferProgressEventArgs> ProgressChanged;
        public event EventHandler<TransferPreviewEventArgs> PreviewCompleted;

        /// <summary>
        /// Runs MEF composition so Listeners and the imported fields are populated; every other
        /// constructor chains here first.
        /// </summary>
        public ParameterDownloader()
        {
            this.ComposePart();
        }

        /// <summary>
        /// Stores no data source. Unless ParameterFile is assigned before Start, _fileDataDevice
        /// stays null and Start reports DeviceDataNull.
        /// </summary>
        public ParameterDownloader(IDevice device, ConnectionSettings connectionSettings) : this()
        {
            _device = device;
            _targetConnectionSettings = connectionSettings;
            _referenceParameterSet = device;
        }

        /// <summary>
        /// Uses the device's own slot number as the slot to read from the given file.
        /// </summary>
        public ParameterDownloader(IDevice device, IParameterFile parameterFile, ConnectionSettings connectionSettings) : this()
        {
            _device = device;
            _parameterFileSlot = device.SlotNumber;
            _referenceParameterSet = device;
            _targetConnectionSettings = connectionSettings;
            _parameterFile = parameterFile;
        }

        /// <summary>
        /// Only records the path; Start loads it and fails with ParameterFileNotFound if loading is
        /// not Ok.
        /// </summary>
        public ParameterDownloader(IDevice device, String parameterFile, ConnectionSettings connectionSettings) : this()
        {
            _device = device;
            _parameterFileSlot = device.SlotNumber;
            _targetConnectionSettings = connectionSettings;
            _referenceParameterSet = device;
            _parameterFileName = parameterFile;
        }

        /// <summary>
        /// Downloads the given slot data directly; the slot number comes from the data itself via
        /// GetSlotNumberFromSource.
        /// </summary>
        public ParameterDownloader(IDevice device, IFileSlotData fileDataDevice, ConnectionSettings connectionSettings) : this()
        {
            _device = device;
            _targetConnectionSettings = connectionSettings;
            _referenceParameterSet = device;
            _fileDataDevice = fileDataDevice;
        }

        /// <summary>
        /// Stores the list in _parameters, but Start replaces _parameters with the filtered
        /// Parameters of _fileDataDevice.
        /// </summary>
        public ParameterDownloader(IDevice device, IEnumerable<IParameter> parameters, ConnectionSettings connectionSettings) : this()
        {
            _device = device;
            _targetConnectionSettings = connectionSettings;
            _referenceParameterSet = device;
            _parameters = parameters;
        }


        #region ITransferJob implementation

        /// <summary>
        /// Checked in order: an explicit title, then target settings (slot above zero gives the
        /// slot source, otherwise the drive source), then the safety-family skip text, then the
        /// device name, then the generic title. For example, settings with slot 2 format
        /// SlotNSource with 2.
        /// </summary>
        public string Title
        {
            get
            {
                if (!String.IsNullOrEmpty(_title))
                {
                    return _title;
                }
                if (_targetConnectionSettings != null)
                {
                    if (_targetConnectionSettings.Address.Slot > 0)
                    {
                        return string.Format(SR.ParameterDownloadTitleWithSource, string.Format(SR.SlotNSource, _targetConnectionSettings.Address.Slot));
                    }
                    else
                    {
                        return string.Format(SR.ParameterDownloadTitleWithSource, SR.DriveSource);
                    }
                }
                else if (_device?.Classifier?.Family.Value == SafetyFamily)
                {
                    return string.Format(SR.SkipWithSource, _device.Classifier.DeviceName);
                }
                else if (_device != null && _device.Classifier != null)
                {
                    return string.Format(SR.ParameterDownloadTitleWithSource, _device.Classifier.DeviceName);
                }

                return SR.ParameterDownloadTitle;
            }

            set
            {
                _title = value;
            }
        }

        /// <summary>
        /// Always Parameters; assigning throws so the job category cannot drift.
        /// </summary>
        public TransferType Type
        {
            get { return TransferType.Parameters; }
            set
            {
                throw new InvalidOperationException("Type cannot be changed");
            }
        }

        public TransferDirection Direction
        {
            get { return TransferDirection.To; }
        }

        public long Size
        {
            get;
            set;
        }

        public Uri ImageSource
        {
            get;
            set;
        }

        public string Category
        {
            get
            {
                return SR.ParameterTransferJobCategory;
            }
            set
            {
                throw new InvalidOperationException("Category cannot be changed");
            }
        }
        
        /// <summary>
        /// Only moves between Queued and Disabled. For example, setting false while InProgress, or
        /// true while Completed, changes nothing.
        /// </summary>
        public bool IsEnabled
        {
            get { return _state != TransferState.Disabled; }
            set
            {
                if (!value && _state == TransferState.Queued)
                {
                    this.State = TransferState.Disabled;
                }
                else if (value && _state == TransferState.Disabled)
                {
                    this.State = TransferState.Queued;
                }
            }
        }

        public bool StartInBackground
        {
            get
            {
                return false;
            }
        }

        public bool CanGoToBackground
        {
            get
            {
                return false;
            }
        }

        public bool CanCancel
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually differs.
        /// </summary>
        public TransferResult Result
        {
            get { return _result; }
            private set
            {
                if (_result == value)
                    return;

                _result = value;
                this.OnPropertyChanged("Result");
            }
        }

        public TransferResultItemList TransferResultList
        {
            get;
            private set;
        }

        /// <summary>
        /// Raises StateChanged first and then PropertyChanged, and only on a real change.
        /// </summary>
        public TransferState State
        {
            get { return _state; }
            internal set
            {
                if (_state != value)
                {
                    _state = value;

                    StateChanged?.Invoke(this, EventArgs.Empty);
                   
                    this.OnPropertyChanged("State");
                }
            }
        }

        public ValueStatus StatusCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Null until PrepareConnectionToDevice succeeds and again after Cleanup.
        /// </summary>
        public IConnection Connection
        {
            get
            {
                return _deviceConnection;
            }
        }

        /// <summary>
        /// Returns the same field as ConnectionSettings, which PrepareConnectionToDevice may fill
        /// in from the device.
        /// </summary>
        public ConnectionSettings Settings
        {
            get
            {
                return _targetConnectionSettings;
            }
        }

        public TimeSpan TimeTaken
        {
            get;
            private set;
        }

        public int QueueId
        {
            get;
            set;
        }

        public ICompoundTransferJob Parent
        {
            get;
            set;
        }

        public IParameterFile ParameterFile
        {
            get
            {
                return _parameterFile;
            }
            set
            {
                _parameterFile = value;
            }
        }

        public IDevice Device
        {
            get
            {
                return _device;
            }
            set
            {
                _device = value;
            }
        }

        public ConnectionSettings ConnectionSettings
        {
            get
            {
                return _targetConnectionSettings;
            }
            set
            {
                _targetConnectionSettings = value;
            }
        }

        public ParameterTransferOptions TransferOptions
        {
            get
            {
                return _transferOptions;
            }
            set
            {
                _transferOptions = value;
            }
        }

        public IParameters ReferenceParametersSet
        {
            get
            {
                return _referenceParameterSet;
            }
            set
            {
                _referenceParameterSet = value;
            }
        }

        public IDeviceConfiguration ReferenceDeviceConfiguration
        {
            get;
            set;
        }

        /// <summary>
        /// Slot index used when reading from the parameter file; Start passes it to Slot on the
        /// loaded file.
        /// </summary>
        public int FileSlot
        {
            get
            {
                return _parameterFileSlot;
            }
            set
            {
                _parameterFileSlot = value;
            }
        }

        /// <summary>
        /// No preview is produced, and PreviewCompleted is never raised here.
        /// </summary>
        public bool Preview()
        {
            return false;
        }

        /// <summary>
        /// Acts only while InProgress and only sets Cancelling. Block mode stops between blocks
        /// once it sees that state. A binary write is told to cancel only after its first progress
        /// event has switched the state to TransferringBinaryFile.
        /// </summary>
        public bool Cancel()
        {
            if (this.State == TransferState.InProgress)
            {
                this.State = TransferState.Cancelling;

                if (_internalState == InternalStates.TransferringBinaryFile)
                {
                    _fileOps.CancelTransfer();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only a finished job (Completed or Cancelled) can be re-queued. Result, StatusCode and
        /// the result list are cleared first.
        /// </summary>
        public void Reset()
        {
            if (_state != TransferState.Completed && _state != TransferState.Cancelled)
                return;

            this.Result = TransferResult.Unknown;
            this.StatusCode = ValueStatus.Unknown;

            TransferResultList?.Clear();

            this.State = TransferState.Queued;
        }

        /// <summary>
        /// Returns true when a transfer was started, and also when a safety device completes at
        /// once. In block mode the whole download runs inside this call, so Finish has already run
        /// by the time it returns. Early failures set Result before State, so StateChanged handlers
        /// already see Failure.
        /// </summary>
        public bool Start()
        {
            bool startOk = false;

            // Set first so Cancel can take effect and so every failure path below moves straight
            // to Completed.
            this.State = TransferState.InProgress;

            _startTime = DateTime.Now;
            
            _hadWarnings = false;
            _retryCounter = 0;

            // A new list per run, so a restarted job does not show items from the previous run.
            this.TransferResultList = new TransferResultItemList();


            if (_transferOptions == null)
            {
                _transferOptions = new ParameterTransferOptions();
            }

            Log.Info("Starting parameter download job");


            // Safety-family devices are not downloaded: StartSafety records a message and finishes
            // synchronously.
            if (_device.Classifier.Family.Value == SafetyFamily)
            {
                this.StartSafety();
                return true;
            }
            
            // Unless a parameter file is specified, then we are downloading from a given drive. This drive may or may not
            // be attached to the source device, but we only have references to the base device. We need to get to the correct
            // DeviceData, IDatafile and IParameters. By this stage the _device and _fileDataDevice are these generic objects, and
            // so do not have a FileSlot or correct Parameters to reference.
            // If a parameter file is specified then we create a _fileDataDevice object from that file and just work from that.
            if (_parameterFileName != null)
            {
                // A new file object per run, so a reload after Reset reads the file from disk
                // again.
                _parameterFile = new ParameterFile();

                if (_parameterFile.Load(_parameterFileName) != ParameterFileStatus.Ok)
                {
                    Log.Error("Parameter file was not found : " + _parameterFileName);
                    TransferResultList.Add(new TransferResultItem(TransferResult.Failure, ValueStatus.ConnectionActive, SR.ParameterFileNotFound));
                    this.Result = TransferResult.Failure;
                    this.State = TransferState.Completed;
                    return false;
                }
            }

            // Get at the DeviceData object to read the parameters from
            if (_parameterFile != null)
            {
                // Whatever _fileDataDevice held before is replaced by the file's slot at
                // _parameterFileSlot.
                _fileDataDevice = _parameterFile.Slot(_parameterFileSlot);
            }

            if (_fileDataDevice == null)
            {
                Log.Error("DeviceData is null");
                TransferResultList.Add(new TransferResultItem(TransferResult.Failure, ValueStatus.ConnectionActive, SR.DeviceDataNull));
                this.Result = TransferResult.Failure;
                this.State = TransferState.Completed;
                return false;
            }

            // Runs before connecting because it fixes _parameters and _numberOfParametersTotal,
            // which block mode and progress both rely on.
            FilterParametersForDownload(_fileDataDevice.Parameters);

            if (!PrepareConnectionToDevice())
            {
                Log.Error("Device connection failed");
                TransferResultList.Add(new TransferResultItem(TransferResult.Failure, ValueStatus.ConnectionActive, SR.ConnectionFailed) { DeviceAddress = _targetConnectionSettings.Address.ToString() });
                this.Result = TransferResult.Failure;
                this.State = TransferState.Completed;
                this.StatusCode = ValueStatus.ReadWriteTimeout;
                return false;
            }

            // The args carry the open connection, so a listener can talk to the device before
            // deciding whether to cancel.
            ParameterFileTransferEventArgs args = new ParameterFileTransferEventArgs(this, _parameterFile, _deviceConnection, _device.SlotNumber);
            foreach (var listener in Listeners)
            {
                try
                {
                    listener.Value.Starting(this, args);

                    // A veto stops the job. Cleanup terminates the connection without going
                    // through Finish, so TransferCompleted is not raised and no listener gets
                    // Finished.
                    if (args.Cancel)
                    {
                        Log.Info("Job listener requested job cancellation.");
                        if (args.CancelReason != null)
                        {
                            TransferResultList.Add(args.CancelReason);
                        }
                        this.Result = args.Result;
                        // Any result other than Cancelled or Failure is forced to Failure. For
                        // example, a listener that cancels but leaves Result at Success ends the
                        // job as a Failure.
                        if (!(this.Result == TransferResult.Cancelled || this.Result == TransferResult.Failure))
                        {
                            this.Result = TransferResult.Failure;
                        }

                        this.State = this.Result == TransferResult.Cancelled ? TransferState.Cancelled : TransferState.Completed;
                        this.Cleanup();
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Log.Warn(e, "Job listener threw an exception. Ignoring. " + listener.Value?.GetType().ToString());
                }
            }


            // Attempt binary file download method first
            if (_transferOptions.Method == ParameterTransferMethod.Auto || _transferOptions.Method == ParameterTransferMethod.BinaryFileOnly)
            {
                // Pre-checks. Only write a binary file if slot is default/0
                if (IsTargetOkForBinaryWrite())
                {
                    // Builds and writes the temporary raw file; no transfer starts if this returns
                    // false.
                    startOk = PrepareBinaryFile();
                    if (startOk)
                    {
                        // If file prepared OK, start transfer
                        startOk = InitiateBinaryFileDownload();
                    }
                }
            }

            // Drop back into a block mode download
            if (!startOk)
            {
                // Runs every block synchronously, and Finish is called inside it.
                startOk = InitiateBlockParameterTransfer();
                if (!startOk)
                {
                    TransferResultList.Add(new TransferResultItem(TransferResult.Failure, ValueStatus.ConnectionActive, SR.FailedToStartTransfer) { DeviceAddress = _targetConnectionSettings.Address.ToString() });
                    this.Result = TransferResult.Failure;
                    this.State = TransferState.Completed;
                }
            }

            return startOk;
        }

        /// <summary>
        /// Builds a basic device with the same classifier, plus a basic device in each slot that is
        /// occupied on the source and empty on the copy. It then applies the given model and the
        /// mode non-persistently. Returns null when no device manager is available or creation
        /// fails.
        /// </summary>
        private IDevice CloneDrive(IDevice device, IModel model, IMode mode, IRegion region)
        {
            IDevice newDevice = null;

            IDeviceManager deviceManager = IoC.TryGetInstance<IDeviceManager>();
            if (deviceManager != null)
            {
                newDevice = deviceManager.CreateBasicDevice(device.Classifier);
                if (newDevice != null)
                {
                    foreach (var slot in device.Slots)
                    {
                        if (slot.Device != null)
                        {
                            var newSlot = newDevice.Slot(slot.Number);
                            // Only empty slots on the new device are filled, so devices the
                            // manager already placed there are kept.
                            if (newSlot != null && newSlot.Device == null)
                            {
                                newSlot.Device = deviceManager.CreateBasicDevice(slot.Device.Classifier);
                            }
                        }
                    }

                    newDevice.Model = model;
                    // NonPersistentOnly keeps the mode change on this temporary copy.
                    newDevice.SetMode(mode, region, DefaultScope.NonPersistentOnly);
                }
            }

            return newDevice;
        }

        /// <summary>
        /// Chooses the raw file format and device file name, builds the raw file from the best
        /// available source and writes it to a temp path. It returns true once the file is written.
        /// </summary>
        private bool PrepareBinaryFile()
        {
            RawParameterFile rpf;
            RawParameterFileType rpfType;

            int slotNumber = GetSlotNumberFromSource();

            ParameterFileType parFileType = _transferOptions.FileType;

            // If Auto is selected determine correct file type from Device and destination
            // Will be a simple whole default file to the default drive, otherwise a difference from
            // default.
            if (parFileType == ParameterFileType.Automatic)
            {
                // If the device is still loaded, use the FileType from that
                if (_parameterFile == null)
                {
                    parFileType = ParameterFileType.DifferenceFromDefaults;
                }
                else
                {
                    slotNumber = _parameterFileSlot;

                    // The file's own FileType belongs to the Parameters namespace enum, while
                    // parFileType uses the aliased Transfers enum.
                    if (_parameterFile.FileType == FenveZa.Parameters.ParameterFileType.Macro)
                    {
                        parFileType = ParameterFileType.MacroParameters;
                    }
                    else if (_parameterFile.FileType == FenveZa.Parameters.ParameterFileType.Full)
                    {
                        parFileType = ParameterFileType.WholeDifferences;

                    }
                    else
                    {
                        parFileType = ParameterFileType.DifferenceFromDefaults;
                    }

                }

            }

            switch (parFileType)
            {
                case ParameterFileType.MacroParameters:
                    // Decided by _parameterFileSlot rather than slotNumber. Slot 0 writes macro
                    // Intel hex to the macro file; any other slot writes a ParFile to the
                    // all-parameters file.
                    if (_parameterFileSlot == 0)
                    {
                        rpfType = RawParameterFileType.MacroIntelHex;
                        _targetFilename = DeviceFilePaths.MacroParameterFile;
                    }
                    else
                    {
                        rpfType = RawParameterFileType.ParFile;
                        _targetFilename = DeviceFilePaths.AllParametersFile;
                    }
                    break;
                case ParameterFileType.WholeDifferences:
                case ParameterFileType.DifferenceFromDefaults:
                default:
                    // For example, slotNumber 0 gives IntelHex and slotNumber 3 gives ParFile;
                    // both go to the difference-from-default file name.
                    rpfType = slotNumber > 0 ? RawParameterFileType.ParFile : RawParameterFileType.IntelHex;
                    _targetFilename = DeviceFilePaths.DifferenceFromDefaultFile;
                    break;
            }

            // Source precedence: the loaded parameter file, then the slot data, then the device
            // with the explicit parameter list.
            if (_parameterFile != null)
            {
                rpf = RawParameterFile.CreateFromParameterFile(_parameterFile, rpfType, _parameterFileSlot);
            }
            else if (_fileDataDevice != null)
            {
                var device = _device;

                // When the slot data's mode differs from a drive's current mode, a copy of the
                // drive in that mode is used. That way the raw file is built against the parameter
                // layout of the file's mode.
                if (device.Type == DeviceType.Drive && _fileDataDevice.Mode != null && device.Mode != null && !_fileDataDevice.Mode.Equals(device.Mode))
                {
                    var clonedDevice = CloneDrive(device, _fileDataDevice.Model, _fileDataDevice.Mode, _fileDataDevice.Region);
                    if (clonedDevice != null)
                    {
                        device = clonedDevice;
                    }
                }

                // The filter comes from the device actually used for building, which may be the
                // cloned copy.
                var filter = GetParameterFilter(device);

                rpf = RawParameterFile.CreateFromParameters(_fileDataDevice, rpfType, device, filter);
            }
            else
            {
                var filter = GetParameterFilter(_device);
                rpf = RawParameterFile.CreateFromParameters(_device, _parameters, rpfType, filter);
            }

            // GetTempFileName creates an empty file at a unique path, which the raw file then
            // overwrites.
            _binaryParameterFile = Path.GetTempFileName();
            rpf.Write(_binaryParameterFile);

            return true;
        }

        /// <summary>
        /// Returns Default unless the classifier belongs to M700PlusFamily. In that case it
        /// combines the No_0_59x and No_Common flags.
        /// </summary>
        private ParameterFilter GetParameterFilter(IDevice device)
        {
            ParameterFilter filter = ParameterFilter.Default;

            if (device.Classifier.IsOneOf(M700PlusFamily))
            {
                filter = ParameterFilter.No_0_59x | ParameterFilter.No_Common;
            }

            return filter;
        }

        /// <summary>
        /// Also used for retries: the file operations and their handlers are set up only on the
        /// first call and kept until Cleanup. Returns false when the connection has no file
        /// operations or WriteFile refuses the request.
        /// </summary>
        private bool InitiateBinaryFileDownload()
        {
            Log.Info("Starting binary file download. SourceFile={0}, DestinationFile={1}", _binaryParameterFile, _targetFilename);

            // The state stays TryingBinaryFile until the first progress event proves data is
            // flowing.
            _internalState = InternalStates.TryingBinaryFile;

            if (_fileOps == null)
            {
                _fileOps = _deviceConnection.FileOperations;

                if (_fileOps == null)
                {
                    return false;
                }

                _fileOps.FileTransferComplete += this.OnFileTransferComplete;
                _fileOps.FileTransferProgressChanged += this.OnFileTransferProgressChanged;
            }

            // Initiate the download
            return _fileOps.WriteFile(_binaryParameterFile, _targetFilename, this.ConnectionSettings.Address.IsTwinCATADSAddress ? _adsReadWriteOptions : FileReadWriteOptions.Default);
        }

        /// <summary>
        /// Completion of an asynchronous binary write. It ends the job, retries the write, or
        /// switches to block mode. A retry that was accepted returns early, and a later completion
        /// call decides again.
        /// </summary>
        private void OnFileTransferComplete(object sender, TransferCompleteEventArgs e)
        {
            Log.Trace("Binary file write response. Status={0}, FileStatus={1}, TimeTaken={2}", e.Status, e.FileStatus, e.TimeTaken);

            bool tryingAsParameters = false;
            TransferResult result = TransferResult.Failure;

            // Check file write status
            if (e.Status == FileTransferStatus.Ok && e.FileStatus >= FileStatus.Ok)
            {
                Log.Info("Binary parameter file write OK. Status={0}", e.FileStatus);

                // Only an exact Ok status is a clean success.
                _hadWarnings = e.FileStatus != FileStatus.Ok;

                result = _hadWarnings ? TransferResult.Warnings : TransferResult.Success;

                if (e.FileStatus >= FileStatus.WarningLowerLimit && e.FileStatus <= FileStatus.WarningUpperLimit)
                {
                    foreach (var str in GT8FileStatusString.StatusAsString((int)e.FileStatus))
                    {
                        TransferResultList.Add(new TransferResultItem(TransferResult.Warnings, e.FileStatus, str) { DeviceAddress = _targetConnectionSettings.Address.ToString() });
                    }
                }
            }
            else if (e.Status == FileTransferStatus.TimeoutRetryable || ((e.Status == FileTransferStatus.FileTransferError && _retryCounter > 0)))
            {
                Log.Warn("Binary parameter file download failed. Status={0}, FileStatus={1}", e.Status, e.FileStatus);

                _retryCounter++;
                this.RaiseFileTransferProgressChanged(TransferProgressState.RetryRequested);

                // A TooManyFilesOpened report gets a 500 ms pause before the next attempt.
                if (e.Status == FileTransferStatus.FileTransferError && e.FileStatus == FileStatus.TooManyFilesOpened)
                {
                    Log.Trace("Drive reports too many files opened. Stale file handle from timeout? Pausing for a bit.");
                    Thread.Sleep(500);
                }

                // With FailureThreshold 2, failures 1 and 2 retry and failure 3 gives up or falls
                // back. With FailureBehaviour.Ignore the threshold is never applied, and each
                // retryable failure starts another write.
                if (_transferOptions.FailureBehaviour != FailureBehaviour.Ignore && _retryCounter > _transferOptions.FailureThreshold)
                {
                    // If status is timeout, fall back to parameter mode
                    if (e.Status == FileTransferStatus.TimeoutRetryable)
                    {
                        Log.Warn("Binary parameter file write failed due to timeout. Falling back.");
                        tryingAsParameters = true;
                    }
                    else
                    {
                        Log.Warn("Binary parameter file write failed (FileStatus={0}). Giving up.", e.FileStatus);
                        this.RaiseFileTransferProgressChanged(TransferProgressState.Failed);
                        var transferRes = new TransferResultItem(TransferResult.Failure, ValueStatus.ReadWriteTimeout, SR.TimeoutWritingParFile)
                        {
                            DeviceAddress = _targetConnectionSettings.Address.ToString(),
                            DeviceIdentifier = _device != null && _device.Classifier != null ? _device.Classifier.DeviceName : null
                        };
                        TransferResultList.Add(transferRes);
                    }
                }
                else
                {
                    // Retry
                    Log.Warn("Retrying binary parameter file write ({0})...", _retryCounter);
                    // When the retry is refused, control falls through to Finish with the initial
                    // Failure result.
                    bool retryOk = this.InitiateBinaryFileDownload();

                    if (retryOk)
                        return;
                    // Otherwise the retry failed, so finish
                }
            }
            else if (e.Status == FileTransferStatus.FileOpenError || e.Status == FileTransferStatus.FileTransferError)
            {
                this.Result = TransferResult.Failure;
                this.StatusCode = ValueStatus.WriteToFileError;

                var transferRes = new TransferResultItem(TransferResult.Failure, ValueStatus.WriteToFileError, SR.FileDownloadFailPossibleReason);

                TransferResultList.Add(transferRes);
            }
            else
            {
                // Some other unexpected response - fall back.
                Log.Warn("Binary parameter file write failed. Falling back to parameter mode.");
                tryingAsParameters = true;
            }


            // The return value is not needed here, because block mode finishes the job itself.
            if (tryingAsParameters)
            {
                InitiateBlockParameterTransfer();
            }
            else
            {
                this.Finish(result);
            }
        }

        /// <summary>
        /// The first event moves the job to TransferringBinaryFile, so Cancel will then call
        /// CancelTransfer. Each event also clears the retry counter.
        /// </summary>
        private void OnFileTransferProgressChanged(object sender, TransferProgressEventArgs e)
        {
            // First change of state is from trying binary file transfer to actually transferring, indicating success
            if (_internalState == InternalStates.TryingBinaryFile)
            {
                _internalState = InternalStates.TransferringBinaryFile;
            }

            // Reset retry counter now we are progressing
            _retryCounter = 0;

            Log.Trace("File transfer progressing... bytes transferred: {0}", e.BytesTransferred);

            // A copy is kept so later retry or failure notifications can reuse the last known size
            // and progress.
            _transferProgressEventArgs = new TransferProgressEventArgs(e.Progress, e.FileSize, e.BytesTransferred, e.EstimatedRemainingTime);
            this.RaiseFileTransferProgressChanged(TransferProgressState.Transferring);
        }

        /// <summary>
        /// Sends nothing before the first real progress event, so retries before any data flowed
        /// are not reported. Failed replaces the stored args with a 100 percent event.
        /// </summary>
        private void RaiseFileTransferProgressChanged(TransferProgressState state)
        {
            if (_transferProgressEventArgs == null)
                return;
            if (state == TransferProgressState.Failed)
            {
                _transferProgressEventArgs = new TransferProgressEventArgs(100);
            }
            
            _transferProgressEventArgs.ProgressState = state;
            ProgressChanged?.Invoke(this, _transferProgressEventArgs);
        }

        /// <summary>
        /// Switches to block mode, applies the slot-0 mode check and restarts enumeration of the
        /// filtered list from its first parameter. This holds even when a binary attempt ran
        /// before.
        /// </summary>
        private bool InitiateBlockParameterTransfer()
        {
            _internalState = InternalStates.DirectParameterMode;

            if (!this.ChangeDriveModeIfRequired())
            {
                return false;
            }

            // Get enumerator over parameters
            _parameterEnumerator = _parameters.GetEnumerator();

            Log.Info("Starting block parameter write. #pars={0}", _numberOfParametersTotal);

            return SendParameters();
        }


        /// <summary>
        /// Each outer pass takes up to MaxParametersInRequest parameters and reports them as
        /// progress before sending. It then writes them with a bounded retry on timeout. An empty
        /// block or a Cancelling state ends the loop. Returns true in every path, since failures
        /// are recorded through Finish.
        /// </summary>
        private bool SendParameters()
        {
            int nextBlockSize;

            do
            {
                nextBlockSize = 0;

                // Dictionary.Add throws on a repeated key, so a menu and parameter number may
                // appear only once within a block.
                var dictionary = new Dictionary<ParameterNumber, PValue>(MaxParametersInRequest);
                // Kept in insertion order so the status at result index i can be reported against
                // parList[i].
                var parList = new List<ParameterNumber>();

                // Single request size is just defined, units are not meaningful to this object
                while (nextBlockSize < MaxParametersInRequest && _parameterEnumerator.MoveNext())
                {
                    IParameter par = _parameterEnumerator.Current;
                    dictionary.Add(new ParameterNumber(par.MenuNumber, par.Number), par.Value);
                    parList.Add(new ParameterNumber(par.MenuNumber, par.Number));
                    nextBlockSize++;
                }

                this.RaiseProgressChangedForParameterTransfer(nextBlockSize);

                if (nextBlockSize > 0 && _state != TransferState.Cancelling)
                {
                    ValueStatusList result;
                    int retryAttempt = 0;

                    // Repeats only while the call times out, failures are not ignored, attempts
                    // remain and no cancel was requested. With FailureThreshold 2, this allows up
                    // to three SetValues calls.
                    do
                    {
                        result = _deviceConnection.SetValues(dictionary);
                        // Write operation timed out. Retry.
                        if (result.OverallStatus == ValueStatus.ReadWriteTimeout)
                        {
                            Log.Warn("SetValues returned timeout. Retrying...");
                            this.RaiseProgressChangedForParameterTransfer(0, TransferProgressState.RetryRequested);
                        }

                        // Let the current dispatcher process pending work so the UI can update between blocks.
                        Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));

                    } while (result.OverallStatus == ValueStatus.ReadWriteTimeout
                             && _transferOptions.FailureBehaviour != FailureBehaviour.Ignore
                             && retryAttempt++ < _transferOptions.FailureThreshold
                             && _state != TransferState.Cancelling);


                    // Statuses are examined per parameter unless the block still timed out. Ok and
                    // Suspicious are accepted, and all other statuses are logged.
                    if (result.OverallStatus != ValueStatus.ReadWriteTimeout || _transferOptions.FailureBehaviour == FailureBehaviour.Ignore)
                    {
                        for (int i = 0; i < result.Count; i++)
                        {
                            if (result[i] != ValueStatus.Ok && result[i] != ValueStatus.Suspicious)
                            {
                                Log.Warn("Parameter write fail. #{0}.{1}, Status={2}", parList[i].Menu, parList[i].Parameter, result[i]);
                                // ReadOnly and ProtectedParameter are only logged. Other statuses
                                // become Failure items and set _hadWarnings.
                                if (CheckIfReportStatusToUser(result[i]))
                                {
                                    var transferRes = new TransferResultItem(TransferResult.Failure, result[i], String.Format(SR.ParameterWriteFail, parList[i].Menu, parList[i].Parameter, result[i]))
                                    {
                                        DeviceAddress = _targetConnectionSettings.Address.ToString(),
                                        DeviceIdentifier = _device != null && _device.Classifier != null ? _device.Classifier.DeviceName : null
                                    };
                                    TransferResultList.Add(transferRes);
                                    _hadWarnings = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Timeout/read-write error
                        if (_state != TransferState.Cancelling)
                        {
                            this.RaiseProgressChangedForParameterTransfer(0, TransferProgressState.Failed);
                            var transferRes = new TransferResultItem(TransferResult.Failure, ValueStatus.ReadWriteTimeout, SR.FailedTimeout)
                            {
                                DeviceAddress = _targetConnectionSettings.Address.ToString(),
                                DeviceIdentifier = _device != null && _device.Classifier != null ? _device.Classifier.DeviceName : null
                            };
                            TransferResultList.Add(transferRes);
                            this.Finish(TransferResult.Failure);
                            return true;
                        }
                    }
                }
            } while (nextBlockSize > 0 && _state != TransferState.Cancelling);

            CompleteParameterTransfer();

            return true;
        }


        /// <summary>
        /// Hides statuses for parameters that the device refuses by design.
        /// </summary>
        private static bool CheckIfReportStatusToUser(ValueStatus valueStatus)
        {
            return (valueStatus != ValueStatus.ReadOnly && valueStatus != ValueStatus.ProtectedParameter);
        }


        /// <summary>
        /// Without a cancel request the job ends as Success, which Finish may turn into Warnings.
        /// After a cancel in block mode, a partial-download item is added before ending as
        /// Cancelled.
        /// </summary>
        private void CompleteParameterTransfer()
        {
            if (_state != TransferState.Cancelling)
            {
                Log.Info("Completed parameter transfer.");
                this.Finish(TransferResult.Success);
            }
            else
            {
                Log.Info("Completed parameter transfer - cancelled.");

                if (_internalState == InternalStates.DirectParameterMode)
                {
                    var res = new TransferResultItem(TransferResult.Cancelled, ValueStatus.Unknown, SR.TransferPartialDownloadWarning)
                    {
                        DeviceAddress = _targetConnectionSettings.Address.ToString(),
                        DeviceIdentifier = _device != null && _device.Classifier != null ? _device.Classifier.DeviceName : null
                    };
                    TransferResultList.Add(res);
                }

                this.Finish(TransferResult.Cancelled);
            }
        }


        /// <summary>
        /// Adds the delta to the running count and reports count*100/total, capped at 100. For
        /// example, with 25 parameters and the first block of 10 the event reports 40. No event is
        /// raised when the total is zero or nobody listens.
        /// </summary>
        private void RaiseProgressChangedForParameterTransfer(int deltaParametersChanged, TransferProgressState state = TransferProgressState.Transferring)
        {
            _numberOfParametersTransferred += deltaParametersChanged;

            if (this.ProgressChanged != null && _numberOfParametersTotal > 0)
            {
                int progress = deltaParametersChanged == -1 ? 100 : Math.Min(_numberOfParametersTransferred * 100 / _numberOfParametersTotal, 100);
                this.ProgressChanged(this, new TransferProgressEventArgs(progress, 0, 0, TimeSpan.Zero) { ProgressState = state });
            }
        }

        /// <summary>
        /// Acts only for slot-0 data that carries a mode. It uses _device when online, and
        /// otherwise a temporary device on the open connection. When the mode values differ, it
        /// sets the data's mode non-persistently. Every path returns true.
        /// </summary>
        private bool ChangeDriveModeIfRequired()
        {
            if (_fileDataDevice == null || _fileDataDevice.SlotNumber != 0)
            {
                return true;
            }

            IMode mode = _fileDataDevice.Mode;
            if (mode == null)
            {
                return true;
            }

            var deviceInSlotZero = _device;

            // An offline or missing device cannot change modes itself, so a device bound to the
            // job's connection is created instead.
            if (deviceInSlotZero == null || deviceInSlotZero.OnlineState != OnlineState.Online)
            {
                Log.Debug("Creating temporary connected device for mode checks");

                IDeviceManager deviceManager = IoC.TryGetInstance<IDeviceManager>();
                if (deviceManager == null)
                {
                    return true;
                }

                deviceInSlotZero = deviceManager.CreateBasicDevice(_deviceConnection);
                if (deviceInSlotZero == null)
                {
                    return true;
                }
            }

            if (deviceInSlotZero.Mode.Value != mode.Value)
            {
                Log.Info("Changing drive mode");

                deviceInSlotZero.SetMode(mode, _device.Region, DefaultScope.NonPersistentOnly);
            }

            // Only the temporary device is detached and disposed; _device is left as it was.
            if (_device != deviceInSlotZero)
            {
                if (deviceInSlotZero is IDrive)
                {
                    ((IDrive)deviceInSlotZero).DetachValueProviders(false);
                }
                else
                {
                    deviceInSlotZero.DetachValueProvider();
                }
                deviceInSlotZero.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Runs at the end of every job path. It deletes the temp file, ignoring errors, and
        /// detaches the file-operation handlers. It also terminates the connection and resets the
        /// internal state to Idle.
        /// </summary>
        private void Cleanup()
        {
            // Delete temp file for download
            if (!String.IsNullOrEmpty(_binaryParameterFile) && !_transferOptions.KeepIntermediateFiles)
            {
                try
                {
                    File.Delete(_binaryParameterFile);
                }
                catch { }
            }

            if (_deviceConnection != null)
            {
                if (_fileOps != null)
                {
                    _fileOps.FileTransferComplete -= this.OnFileTransferComplete;
                    _fileOps.FileTransferProgressChanged -= this.OnFileTransferProgressChanged;
                    // Clearing this makes the next InitiateBinaryFileDownload fetch the file
                    // operations and subscribe again.
                    _fileOps = null;
                }

                _deviceConnection.Terminate();
                _deviceConnection = null;
            }

            _internalState = InternalStates.Idle;
        }

        /// <summary>
        /// Without explicit settings, it takes them from the device's current connection or from
        /// the device as a settings provider. It then requests an Online connection without IO and
        /// Mosi data collection. A connection whose status is Off is stopped and reported as
        /// failure.
        /// </summary>
        private bool PrepareConnectionToDevice()
        {
            // If the download is, in fact, to a device and not to a file, then the targetConnectionSettings will not already
            // be specified - we were just told _deviceData, so we need to find the associated _device and see if it has a connection
            // If the drive has a connection already then use that as it will be "Online"

            if (_targetConnectionSettings == null && _device != null)
            {
                var connection = _device.ValueProvider as IConnection;
                if (connection != null)
                {
                    _targetConnectionSettings = connection.Settings;
                }
                else if (_device is IConnectionSettingsProvider)
                {
                    _targetConnectionSettings = ((IConnectionSettingsProvider)_device).Settings;
                }
            }

            if (_targetConnectionSettings == null)
            {
                return false;
            }

            if (_connectionManager == null)
            {
                _connectionManager = IoC.GetInstance<IConnectionManager>();
            }

            var connection2 = _connectionManager.GetConnection(_targetConnectionSettings, InitialConnectionState.Online, ConnectionOptions.SkipIoAndMosiDataCollection);
            if (connection2.Status == ConnectionStatus.Off)
            {
                connection2.Stop();
                return false;
            }

            _deviceConnection = connection2;

            return true;
        }

        /// <summary>
        /// Keeps each source parameter whose reference entry (or the parameter itself when there is
        /// no entry) is writeable and not marked NoDownload. It then applies the parameter-zero and
        /// cloneability exclusions. Only the source parameter is kept, so its value is the one
        /// written.
        /// </summary>
        private void FilterParametersForDownload(IEnumerable<IParameter> parameters)
        {
            IParameter p = null;
            var filteredParameters = new List<IParameter>(100);

            foreach (var par in parameters)
            {
                if (_referenceParameterSet != null)
                {
                    p = _referenceParameterSet[par.MenuNumber, par.Number] ?? par;
                }
                else
                {
                    p = par;
                }

                // Actually we never want to read parameters which are not writeable, e.g. tuning quantities or the
                // ranges etc.
                if (p.Writeable && !p.NoDownload)
                {
                    // For example, a parameter numbered 0 in any menu is dropped when
                    // ExcludeParameterZero is true.
                    if (par.Number == 0 && _transferOptions.ExcludeParameterZero == true)
                    {
                        // Omit Parameter Zero from the downLoad
                        continue;
                    }
                    else if (_transferOptions.ExcludeNonCloneableParameters == true && p.Cloneable == false)
                    {
                        // Omit not cloneable from the downLoad
                        continue;
                    }
                    else
                    {
                        // Add parameter to download
                        filteredParameters.Add(par);
                    }
                }
            }

            _parameters = filteredParameters;
            _numberOfParametersTotal = filteredParameters.Count;
        }

        /// <summary>
        /// Adds a Success item with ReadOnly status and sets _hadWarnings. Finish then finds no
        /// Warnings or Failure items, so the result stays Success.
        /// </summary>
        private void StartSafety()
        {
            Log.Debug($"Adding a warning message for {_device?.Classifier?.DeviceName} in slot {_device?.SlotNumber}.");

            // Safety products aren't transferred, but instead we create a message.
            string deviceAddress = null;
            // The device address is filled in only when the device's value provider is a
            // connection; otherwise it stays null.
            if (_device.ValueProvider is IConnection connection)
            {
                deviceAddress = connection.Settings.Address.ToString();
            }

            TransferResultList.Add(new TransferResultItem(TransferResult.Success, ValueStatus.ReadOnly, SR.SafetyNotDownloaded)
            {
                DeviceAddress = deviceAddress,
                DeviceIdentifier = _device?.Classifier?.DeviceName
            });

            _hadWarnings = true;
            Finish(TransferResult.Success);
        }

        /// <summary>
        /// Sets the final Result and State and notifies listeners unless cancelled. It then records
        /// TimeTaken, raises TransferCompleted and finally runs Cleanup, so the connection is still
        /// open for listeners and completion handlers.
        /// </summary>
        private void Finish(TransferResult result)
        {
            // Parameters written and transfer is complete
            _internalState = InternalStates.Idle;

            // If getting to this point as a result of a Success then if warnings have been
            // set then the result should be Warnings.
            if (result == TransferResult.Success && _hadWarnings)
            {
                // For example, a Failure item for one parameter that could not be written turns an
                // overall Success into Warnings.
                result = this.TransferResultList.Any(x => x.Result == TransferResult.Warnings || x.Result == TransferResult.Failure) ? TransferResult.Warnings : TransferResult.Success;
            }

            this.Result = result;
            // A pending cancel request becomes Cancelled; every other path becomes Completed.
            this.State = (this._state == TransferState.Cancelling) ? TransferState.Cancelled : TransferState.Completed;

            if (this.State != TransferState.Cancelled)
            {
                // Built before Cleanup so listeners still get the open connection and the final
                // result.
                ParameterFileTransferEventArgs args = new ParameterFileTransferEventArgs(this, _parameterFile, _deviceConnection, _device.SlotNumber);
                args.Result = result;

                foreach (var listener in this.Listeners)
                {
                    try
                    {
                        listener.Value.Finished(this, args);
                    }
                    catch (Exception e)
                    {
                        Log.Warn(e, "Job listener threw an exception. Ignoring. " + listener.Value?.GetType().ToString());
                    }
                }
            }

            this.TimeTaken = DateTime.Now - _startTime;

            Log.Info("Parameter transfer job completed. State={0}, Result={1}", this.State, this.Result);

            this.TransferCompleted?.Invoke(this, EventArgs.Empty);

            this.Cleanup();
        }

        #region Utility Methods

        /// <summary>
        /// Looks down the chain of objects to determine the target slot number
        /// </summary>
        /// <returns></returns>
        private int GetSlotNumberFromSource()
        {
            if (_parameterFile != null)
            {
                return _parameterFileSlot;
            }
            else if (_fileDataDevice != null)
            {
                return _fileDataDevice.SlotNumber;
            }
            else if (_device != null)
            {
                return _device.SlotNumber;
            }

            return 0;
        }

        /// <summary>
        /// Binary writes are only made to slot 0. For example, slot data from slot 2 makes Start
        /// skip binary mode and use block mode.
        /// </summary>
        private bool IsTargetOkForBinaryWrite()
        {
            bool ok = (GetSlotNumberFromSource() == 0);

            if (!ok)
            {
                Log.Info("Target not suitable for binary download.");
            }

            return ok;
        }

        #endregion

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called by the Result and State setters.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
