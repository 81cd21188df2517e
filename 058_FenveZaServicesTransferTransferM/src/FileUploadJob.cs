using System;
using NLog;
using FenveZa.Core;
using FenveZa.Common.Utils.General;
using FenveZa.Parameters.Values;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Transfers;

namespace FenveZa.Services.Transfer.TransferManager
{
    /// <summary>
    /// Encapsulation of an upload file operation.
    /// </summary>
    public class FileUploadJob : IFileTransferJob
    {
        /// <summary>
        /// Only one transfer runs per instance; the connection and file operations are acquired in
        /// Start and released in Cleanup, which also nulls them so a second completion path does
        /// nothing with the file operations.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly ConnectionSettings _target;
        private IConnection _connection;
        private ICommsFileOperations _fileOps;
        private readonly string _localFile;
        private readonly string _targetFile;
        private DateTime _startTime;

        private TransferState _state;

        /// <summary>
        /// Initializes an new instance of the <see cref="FileUploadJob" /> class of the given <see cref="device" />, <see cref="deviceFile" />, <see cref="localFile" />
        /// <see cref="options" /> and whether to <see cref="overwrite" /> existing files.
        /// </summary>
        /// <param name="device">The connected device to operate the the file transfer on.</param>
        /// <param name="deviceFile">Required: the name of the file on the device.</param>
        /// <param name="localFile">The name of the local file where to save the file when complete. If null then file will be saved in memory only.</param>
        /// <param name="options">The options on e.g. the file format of taking the transfer operation.</param>
        /// <param name="targetConnection">Optional: the target device connection settings.</param>
        public FileUploadJob(IDevice device, string deviceFile, string localFile, TransferOptions options, ConnectionSettings targetConnection)
        {
            Requires.NotNullOrEmpty(deviceFile, "deviceFile");
            _localFile = localFile;
            _targetFile = deviceFile;
            Device = device;
            Options = options;

            Title = Strings.SR.UploadFileTitle;
            Category = Strings.SR.FileTransferJobCategory;
            Type = TransferType.FileTransfer;
            CanCancel = true;
            // When no explicit target is given, the device must implement
            // IConnectionSettingsProvider; otherwise this cast throws InvalidCastException at
            // construction.
            _target = targetConnection ?? ((IConnectionSettingsProvider)device).Settings;
        }

        /// <inheritdoc />
        public string Title { get; set; }

        /// <inheritdoc />
        public Uri ImageSource { get; set; }

        /// <inheritdoc />
        public string Category { get; set; }

        /// <inheritdoc />
        public TransferType Type { get; set; }

        /// <inheritdoc />
        public TransferDirection Direction => TransferDirection.DeviceToLocal;

        /// <inheritdoc />
        public IDevice Device { get; set; }

        /// <inheritdoc />
        public long Size { get; set; }

        /// <inheritdoc />
        public TimeSpan TimeTaken { get; private set; }

        /// <inheritdoc />
        public int QueueId { get; set; }

        /// <inheritdoc />
        public ICompoundTransferJob Parent { get; set; }

        /// <summary>
        /// Get the transfer options for this job instance.
        /// </summary>
        public TransferOptions Options { get; set; }

        /// <summary>
        /// Gets the bytes read
        /// </summary>
        public byte[] BytesRead { get; private set; }

        /// <inheritdoc />
        public bool Preview()
        {
            return false;
        }

        /// <inheritdoc />
        public bool Start()
        {
            var connectionManager = IoC.GetInstance<IConnectionManager>();
            _connection = connectionManager.GetConnection(_target, InitialConnectionState.Connected);
            // Subscribed before the read starts so a drop during the transfer ends the job as
            // failed, even though the file operations may never raise their own completion.
            _connection.StatusChanged += OnConnectionStatusChanged;

            _fileOps = _connection.FileOperations;
            // Without file operations the job cannot run, so the connection just obtained is
            // stopped and the job stays in its previous state.
            if (_fileOps == null)
            {
                _connection.Stop();
                return false;
            }

            // Taken just before the read so TimeTaken covers only the transfer, not connecting.
            _startTime = DateTime.Now;

            // Handlers are attached before the read call so a completion raised synchronously
            // during ReadFile or ReadFileBytes is not missed.
            _fileOps.FileTransferComplete += OnFileTransferComplete;
            _fileOps.FileTransferProgressChanged += OnFileTransferProgressChanged;

            Log.Info("Starting upload. SourceFile={0}, DestinationFile={1}", _targetFile, _localFile ?? "[ByteArray]");
            // A null local file selects the in-memory read; the result then arrives in BytesRead
            // on completion instead of on disk.
            bool ok = _localFile == null ? _fileOps.ReadFileBytes(_targetFile, FileReadWriteOptions.Default) : _fileOps.ReadFile(_targetFile, _localFile, FileReadWriteOptions.Default);

            // If connection fails to start, then _fileOps file transfer complete event doesn't get raised
            if (!ok)
            {
                // All handlers are detached here, so a later status change on this
                // connection no longer reaches OnConnectionStatusChanged.
                _fileOps.FileTransferComplete -= OnFileTransferComplete;
                _fileOps.FileTransferProgressChanged -= OnFileTransferProgressChanged;
                _connection.StatusChanged -= OnConnectionStatusChanged;
                _connection.Stop();
                _fileOps = null;
                return ok;
            }
            // Pending is set only after the read was accepted; Cancel relies on this state to
            // decide whether a transfer is in flight.
            State = TransferState.Pending;
            return ok;
        }

        private void OnConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs args)
        {
            // Any status other than Connected, including transient ones, ends the job as a
            // failure; a timeout is reported separately from other losses.
            if (args.NewStatus != ConnectionStatus.Connected)
            {
                Result = TransferResult.Fail;
                StatusCode = args.NewStatus == ConnectionStatus.MessageTimeout ? ValueStatus.ResponseTimeoutError : ValueStatus.ConnectionFailed;
                RaiseTransferCompleteEvent(TransferState.Complete);
                // Cleanup unsubscribes and terminates the connection, so a later file completion
                // event no longer reaches this job.
                Cleanup();
            }
        }

        /// <inheritdoc />
        public bool Cancel()
        {
            // Cancelling is only forwarded while a transfer is in flight; after Cleanup or a
            // failed start the file operations are null and this returns false.
            if (State != TransferState.Pending || _fileOps == null)
            {
                return false;
            }
            return _fileOps.CancelTransfer();
        }

        /// <inheritdoc />
        public void Reset()
        {
            // Only a finished or aborted job can be reset; resetting a running or disabled job is
            // ignored.
            if (_state != TransferState.Complete && _state != TransferState.Aborted)
            {
                return;
            }
            Result = TransferResult.Unknown;
            // The reset status is ConnectionFailed rather than Success, so a job that never reruns
            // does not report success.
            StatusCode = ValueStatus.ConnectionFailed;
            // TransferResultList always returns null here, so this clear never runs.
            TransferResultList?.Clear();
            State = TransferState.Stopped;
        }

        /// <inheritdoc />
        public bool IsEnabled
        {
            get { return _state != TransferState.Disabled; }
            set
            {
                // Enabling toggles only between Stopped and Disabled; requests in any other state
                // are ignored.
                if (!value && _state == TransferState.Stopped)
                {
                    State = TransferState.Disabled;
                }
                else if (value && _state == TransferState.Disabled)
                {
                    State = TransferState.Stopped;
                }
            }
        }

        /// <inheritdoc />
        public bool StartInBackground => false;

        /// <inheritdoc />
        public bool CanGoToBackground => false;

        /// <inheritdoc />
        public bool CanCancel { get; set; }


        /// <inheritdoc />
        public TransferState State
        {
            get => _state;
            internal set
            {
                // StateChanged fires only on an actual change, so repeated assignments of the same
                // state raise nothing.
                if (_state != value)
                {
                    _state = value;
                    StateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Get the status code of the completed operation.
        /// </summary>
        public ValueStatus StatusCode { get; private set; }

        /// <summary>
        /// Get the status code of the completed operation.
        /// </summary>
        public FileTransferStatus FileTransferStatus { get; private set; }

        /// <summary>
        /// Get the status code of the completed operation.
        /// </summary>
        public FileStatus FileStatus { get; private set; }

        /// <inheritdoc />
        public TransferResult Result { get; private set; }

        /// <inheritdoc />
        public TransferResultItemList TransferResultList => null;

        /// <inheritdoc />
        public event EventHandler StateChanged;

        /// <inheritdoc />
        public event EventHandler TransferCompleted;

        /// <inheritdoc />
        public event EventHandler<TransferProgressEventArgs> ProgressChanged;

        /// <inheritdoc />
        public event EventHandler<TransferPreviewEventArgs> PreviewCompleted;

        private void OnFileTransferProgressChanged(object sender, TransferProgressEventArgs e)
        {
            // We pass this onwards to consumer
            ProgressChanged?.Invoke(this, new TransferProgressEventArgs(e.Progress, e.FileSize, e.BytesTransferred, e.EstimatedRemainingTime));
        }

        private void OnFileTransferComplete(object sender, TransferCompleteEventArgs e)
        {
            Log.Info("Transfer complete. Status={0}, FileStatus={1}", e.Status, e.FileStatus);
            // Result is set provisionally from the status alone and overridden below for the
            // specific failure kinds.
            Result = e.Status == FileTransferStatus.Success ? TransferResult.Success : TransferResult.Fail;
            FileTransferStatus = e.Status;
            FileStatus = e.FileStatus;
            BytesRead = e.ReadFileBytes;


            TransferState state = TransferState.Complete;
            // Success additionally needs the file status to have reached at least Read; a Success
            // status with a lower file status falls to the final branch and fails.
            if (e.Status == FileTransferStatus.Success && e.FileStatus >= FileStatus.Read)
            {
                StatusCode = ValueStatus.Success;
            }
            else if (e.Status == FileTransferStatus.Overrun)
            {
                StatusCode = ValueStatus.TransferFailedOverrun;
                Result = TransferResult.Fail;
            }
            else if (e.Status == FileTransferStatus.Unread)
            {
                StatusCode = ValueStatus.TransferFailedUnread;
                Result = TransferResult.Fail;
            }
            else if (e.Status == FileTransferStatus.Timeout)
            {
                StatusCode = ValueStatus.ResponseTimeoutError;
                Result = TransferResult.Fail;
            }
            else if (e.Status == FileTransferStatus.Cancelled)
            {
                // Cancellation leaves StatusCode unchanged and finishes in Aborted rather than
                // Complete, which Reset also accepts.
                Result = TransferResult.Aborted;
                state = TransferState.Aborted;
            }
            else
            {
                // We should never get here
                StatusCode = ValueStatus.LoadFileTransferFailed;
                Result = TransferResult.Fail;
            }

            // Listeners see the final state and results before Cleanup tears down the connection.
            RaiseTransferCompleteEvent(state);
            Cleanup();
        }

        private void RaiseTransferCompleteEvent(TransferState state)
        {
            State = state;
            // If the connection failed before Start set _startTime, this measures from
            // DateTime.MinValue.
            TimeTaken = DateTime.Now - _startTime;
            TransferCompleted?.Invoke(this, EventArgs.Empty);
        }

        private void Cleanup()
        {
            if (_fileOps != null)
            {
                _fileOps.FileTransferComplete -= OnFileTransferComplete;
                _fileOps.FileTransferProgressChanged -= OnFileTransferProgressChanged;
                _fileOps = null;
            }
            // _connection is dereferenced unconditionally, so Cleanup must run at most once per
            // Start.
            _connection.StatusChanged -= OnConnectionStatusChanged;
            _connection.Terminate();
            _connection = null;
        }
    }
}
