using System;
using System.Linq;
using System.Collections.Generic;

using FenveZa.Parameters.Values;
using FenveZa.Connection;
using FenveZa.Transfers;
using FenveZa.Devices;
using FenveZa.Core;

namespace FenveZa.Services.Transfer.TransferManager
{
    using Parameters = FenveZa.Parameters;
    /// <summary>
    /// A job which writes a file from the PC to a device. (SingleJobTransfer).
    /// </summary>
    public class FileDownloadJob : IFileTransferJob
    {
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        private readonly ConnectionSettings _target;
        private readonly string _localFile;
        private readonly string _targetFile;
        private readonly byte[] _dataToWrite;
        private IConnection _connection;
        private ICommsFileOperations _fileOps;
        private DateTime _startTime;
        private int _fileCloseTimeout;
        private int _fileWriteTimeout;
        private IConnectionManager _connectionManager;
        private TransferState _state;

        /// <summary>
        /// Options for per-job file transfer overrides.
        /// </summary>
        public FileTransferOptions Options { get; set; }


        /// <summary>
        /// Create a new file download job.
        /// </summary>
        /// <param name="localFile">The path to a local file.</param>
        /// <param name="deviceFile">The path to the file on the target.</param>
        public FileDownloadJob(IDevice device, string localFile, string deviceFile, FileTransferOptions options,
            ConnectionSettings targetConnection)
        {
            _localFile = localFile;
            _targetFile = deviceFile;
            Device = device;
            Options = options;

            // Construct the transfer information so that the UI can stupidly simple.
            Title = Strings.SR.DownloadFileTitle;
            Category = Strings.SR.FileTransferJobCategory;
            Type = TransferType.Single;
            CanCancel = true; // cancel is always allowed for file transfers.

            // A missing local file leaves Size at 0 instead of throwing here.
            if (System.IO.File.Exists(localFile))
            {
                System.IO.FileInfo file = new System.IO.FileInfo(localFile);
                Size = file.Length;
            }

            // With no explicit connection, the device must implement IConnectionSettingsProvider
            // or this cast throws.
            _target = targetConnection ?? ((IConnectionSettingsProvider)device).Settings;
        }


        /// <summary>
        /// Create a new file download job.
        /// </summary>
        /// <param name="data">data to write to file</param>
        /// <param name="deviceFile">The path to the file on the target.</param>
        public FileDownloadJob(IDevice device, byte[] data, string deviceFile, FileTransferOptions options,
            ConnectionSettings targetConnection)
        {
            _localFile = null;
            _dataToWrite = data;
            _targetFile = deviceFile;
            Device = device;
            Options = options;

            // Construct the transfer information so that the UI can stupidly simple.
            Title = Strings.SR.DownloadFileTitle;
            Category = Strings.SR.FileTransferJobCategory;
            Type = TransferType.Single;
            CanCancel = true; // cancel is always allowed for file transfers.

            // A null data array throws here.
            Size = data.Length;

            _target = targetConnection ?? ((IConnectionSettingsProvider)device).Settings;
        }



        /// <summary>
        /// The ITransferJob Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The background project image
        /// </summary>
        public Uri ImageSource { get; set; }

        /// <summary>
        /// The ITransferJob Category
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// The ITransferJob TransferType.
        /// </summary>
        public TransferType Type { get; set; }

        /// <summary>
        /// Transfer direction in relation to the PC
        /// </summary>
        public TransferDirection Direction => TransferDirection.Upload;

        /// <summary>
        /// The device with which the transfer takes place
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// The size of the transfer.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// The time taken for the file download.
        /// </summary>
        public TimeSpan TimeTaken { get; private set; }

        /// <summary>
        /// Queue Id of parent.
        /// </summary>
        public int QueueId { get;  set; }

        /// <summary>
        /// Specifies the parent of this job if it is part of a compound job.
        /// </summary>

        public ICompoundTransferJob Parent { get; set; }

        /// <summary>
        /// The bytes that were read.
        /// </summary>
        public byte[] BytesRead => null;

        /// <summary>
        /// Preview is called to determine whether the job has been already applied to
        /// the target device. If so, it is not necessary to run the job when Start()
        /// is called.
        /// </summary>
        public bool Preview()
        {
            return false;
        }

        /// <summary>
        /// Begin data transfer 
        /// </summary>
        /// <returns>Returns true if transfer has started. 
        /// Returns false if connection manager has returned null connection or file operation returns failure.</returns>
        public bool Start()
        {
            // A new connection is opened on every Start, and Cleanup terminates it after
            // completion.
            _connectionManager = IoC.GetInstance<IConnectionManager>();

            _connection = _connectionManager.GetConnection(_target, InitialConnectionState.AppControlMode);
            _fileOps = ((ICommsOperationsProvider)_connection)?.FileOperations;

            if (_fileOps == null)
            {
                return false;
            }

            // The original timeouts are saved before being changed, so Cleanup or a failed start
            // can put them back.
            _fileWriteTimeout = _connectionManager.DefaultTimeouts.FileWriteTimeout;
            _fileCloseTimeout = _connectionManager.DefaultTimeouts.FileCloseTimeout;

            // handle slow closedown on some systems
            _connectionManager.DefaultTimeouts.FileCloseTimeout = _fileCloseTimeout + 2000;
            _connectionManager.DefaultTimeouts.FileWriteTimeout = _fileWriteTimeout + 2000;


            _startTime = DateTime.Now;

            // Start file transfer.
            _fileOps.FileTransferProgressChanged += OnFileTransferProgressChanged;
            _fileOps.FileTransferComplete += OnFileTransferComplete;

            var opts = FileReadWriteOptions.Default;

            if (Options != null)
            {
                // Options replace all three values, including zeros, rather than only the ones
                // that were set.
                opts.WriteBufferSize = Options.WriteBufferSize;
                opts.Timeout = Options.Timeout;
                opts.PostWriteDelay = Options.PostWriteDelay;
            }

            Log.Info("Starting download. LocalFile={0}, TargetFile={1}, BuffSize={2}, Timeout={3}, PostWriteDelay={4}",
            _localFile, _targetFile, opts.WriteBufferSize,  opts.Timeout, opts.PostWriteDelay);

            // Without a local file path, the byte array from the second constructor is written
            // instead.
            if (_localFile != null ?
                _fileOps.WriteFile(_localFile, _targetFile, opts) :
                _fileOps.WriteFileBytes(_dataToWrite, _dataToWrite.Length, _targetFile, opts))
            {
                State = TransferState.Running;
                return true;
            }
            else
            {
                // On a failed start the handlers are detached, the connection is terminated and
                // the timeouts are restored.
                _connectionManager.DefaultTimeouts.FileWriteTimeout = _fileWriteTimeout;
                _connectionManager.DefaultTimeouts.FileCloseTimeout = _fileCloseTimeout;
                Cleanup();
                return false;
            }
        }

        /// <summary>
        /// Cancel the transfer job.
        /// </summary>
        /// <returns>true if the transfer job was cancelled.</returns>
        public bool Cancel()
        {
            // Cancel works only while Running with live file operations. Otherwise it returns
            // false without calling into the connection.
            return State != TransferState.Running || _fileOps == null ? false : _fileOps.CancelTransfer();
        }

        /// <summary>
        /// Reset the transfer job to to the ready state.
        /// </summary>
        public void Reset()
        {
            // Only finished jobs reset, so a Running transfer keeps its state and results.
            if (_state != TransferState.Completed && _state != TransferState.Cancelled)
            {
                return;
            }

            Result = TransferResult.None;
            StatusCode = Parameters.Values.ValueStatus.NotInitialised;
            TransferResultList?.Clear();
            State = TransferState.Ready;
        }

        /// <summary>
        /// Gets or sets whether the ITransferJob is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _state != TransferState.Disabled;
            }
            set
            {
                if (!value && _state == TransferState.Ready)
                {
                    State = TransferState.Disabled;
                }
                else if (value && _state == TransferState.Disabled)
                {
                    State = TransferState.Ready;
                }
            }
        }

        /// <summary>
        /// Flag shows whether the job will start in background by default. (IFileTransferJob StartInBackground)
        /// </summary>
        public bool StartInBackground => false;

        /// <summary>
        /// Flag shows whether job is started in background. 
        /// CanGoToBackground is different from StartsInBakcground because a job can be started in foreground and then moved into background.
        /// </summary>
        public bool CanGoToBackground => false;

        /// <summary>
        /// Whether current job can be cancelled.
        /// </summary>
        public bool CanCancel { get; set; }

        /// <summary>
        /// The current transfer state
        /// </summary>
        public TransferState State
        {
            get
            {
                return _state;
            }

            // Internal set lets the assembly change the state. StateChanged fires only when the
            // value actually differs.
            internal set
            {
                if (_state != value)
                {
                    _state = value;
                    StateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The resulting device status code
        /// </summary>
        public Parameters.Values.ValueStatus StatusCode { get; private set; }

        /// <summary>
        /// Communications status code after data transfer
        /// </summary>
        public FileTransferStatus FileTransferStatus { get; private set; }

        /// <summary>
        /// File transfer status ({Application defined} or {Protocol define)
        /// </summary>
        public FileStatus FileStatus { get; private set; }

        /// <summary>
        /// The transfer result, which indicates whether the job succeeded, failed, or had a warning.
        /// </summary>
        public TransferResult Result { get; private set; }

        /// <summary>
        /// A complete list of all results encountered by the job (can be null).
        /// </summary>
        public TransferResultItemList TransferResultList { get; private set; }

        /// <summary>
        /// Raised whenever the job's state changes.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Raised whenever the job's progress is updated.
        /// </summary>
        public event EventHandler<TransferProgressEventArgs> ProgressChanged;

        /// <summary>
        /// Raised whenever the job's transfer is complete.
        /// </summary>
        public event EventHandler TransferCompleted;

        /// <summary>
        /// Raised once preview is completed.
        /// </summary>
        public event EventHandler<TransferPreviewEventArgs> PreviewCompleted;

        /// <summary>
        /// Occurs when the progress of a file transfer has changed. /// </summary>
        private void OnFileTransferProgressChanged(object sender, TransferProgressEventArgs e)
        {
            // The sender is changed to this job, so a compound parent sees the job and not the
            // file operations object.
            this.ProgressChanged?.Invoke(this, new TransferProgressEventArgs(e.Progress,e.FileSize,
                e.BytesTransferred, e.EstimatedRemainingTime));
        }

        /// <summary>
        /// Occurs when a file transfer is complete.
        /// </summary>
        private void OnFileTransferComplete(object sender, TransferCompleteEventArgs e)
        {
            Log.Info("Transfer complete. Status={0}, FileStatus={1}", e.Status, e.FileStatus);

            Result = e.Status == FileTransferStatus.Success ? TransferResult.Success : TransferResult.Failure;
            FileTransferStatus = e.Status;
            FileStatus = e.FileStatus;

            var finalState = TransferState.Completed;
            // The default is a state error. Statuses that no branch below handles keep this code
            // and the Failure result.
            StatusCode = Parameters.Values.ValueStatus.TransferStateError;

            // Success needs a FileStatus of at least 1 as well. A success with FileStatus 0 or
            // below stays a Failure with a state error.
            if (e.Status == FileTransferStatus.Success && (int)e.FileStatus >= 1)
            {
                StatusCode = Parameters.Values.ValueStatus.Success;

                // check ranges
                if ((int) e.FileStatus >= 100 && (int) e.FileStatus <= 127)
                {
                    Result = TransferResult.Warning;

                    var str = GT8FileStatusString.StatusAsString((int) e.FileStatus);
                    TransferResultItemList results = new TransferResultItemList();
                    foreach (var s in str)
                    {
                        results.Add(new TransferResultItem(TransferResult.Warning, e.FileStatus, s));
                    }

                    TransferResultList = results;
                }
                else
                {
                    Result = TransferResult.Success;
                }
            }
            else if (e.Status == FileTransferStatus.Timeout)
            {
                StatusCode = Parameters.Values.ValueStatus.Timeout;
            }
            else if (e.Status == FileTransferStatus.InputBufferTooLarge)
            {
                Result = TransferResult.Failure;
                StatusCode = Parameters.Values.ValueStatus.TooLarge;
                var transReq = new TransferResultItemList();
                transReq.Add(new TransferResultItem(TransferResult.Failure, Parameters.Values.ValueStatus.TooLarge, Strings.SR.FileDownloadFailPossibleReason));
                TransferResultList = transReq;
            }
            else if (e.Status == FileTransferStatus.OperationCancelled)
            {
                // A cancelled transfer ends as Cancelled with an Uncertain result, which a
                // compound parent treats as a failure.
                Result = TransferResult.Uncertain;
                finalState = TransferState.Cancelled;
            }
            else if (e.Status == FileTransferStatus.FailedInitialiseTransfer)
            {
                Result = TransferResult.Failure;
                StatusCode = Parameters.Values.ValueStatus.TransferStarted;
            }

            // Completion is raised before cleanup, so handlers run while the connection is still
            // open and the extended timeouts still apply.
            RaiseTransferCompleteEvent(finalState);

            Cleanup();
        }

        /// <summary>
        /// Raises normal transfer complete event.
        /// </summary>
        private void RaiseTransferCompleteEvent(TransferState state)
        {
            State = state;
            TimeTaken = DateTime.Now - _startTime;
            TransferCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unregistering the events and terminates the connection
        /// </summary>
        private void Cleanup()
        {
            if (_fileOps != null)
            {
                _fileOps.FileTransferComplete -= OnFileTransferComplete;
                _fileOps.FileTransferProgressChanged -= OnFileTransferProgressChanged;
                _fileOps = null;
            }

            // This assumes Start obtained a connection, because _connection is used without a null
            // check.
            _connection.Terminate();
            _connection = null;
            _connectionManager.DefaultTimeouts.FileWriteTimeout = _fileWriteTimeout;
            _connectionManager.DefaultTimeouts.FileCloseTimeout = _fileCloseTimeout;
        }
    }
}
