using System;
using FenveZa.Common.Utils.General;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Transfers;

namespace FenveZa.Connect.Extensions.Impl {
    /// <summary>
    /// Simple class to enable you to read and write files from the device
    /// </summary>
    internal class FileTransferImpl : IFileTransfer {
        private readonly IDeviceBase _device;
        private ITransferManager _transferManager;
        private ITransferJobFactory _transferJobFactory;

        /// <summary>
        /// The manager and job factory are resolved on first use, so building this object needs no
        /// container.
        /// </summary>
        private ITransferManager TransferManager => _transferManager ??
                                                    (_transferManager =
                                                        IoC.GetInstance<ITransferManager>());

        private ITransferJobFactory JobFactory => _transferJobFactory ??
                                                  (_transferJobFactory =
                                                      IoC.GetInstance<ITransferJobFactory>());

        internal FileTransferImpl(IDeviceBase device) {
            _device = device;
        }

        /// <summary>
        /// Read a file from the device with a progress dialog.
        /// </summary>
        /// <param name="source">file to read</param>
        /// <param name="destination">location to save the file on PC</param>
        /// <returns></returns>
        public FileTransferResult Read(string source, string destination) {
            // Only the read path validates the source; the write overloads pass arguments straight
            // through.
            Requires.NotNullOrEmpty(source, nameof(source));
            if (!_device.IsOnline) {
                return FileTransferResult.FailedNotOnline;
            }

            var dialog = IoC.TryGetInstance<ISimpleTransferDialog>();
            if (dialog == null) {
                return FileTransferResult.FailedOther;
            }

            // The dialog call blocks until the transfer ends; closing only on success leaves
            // failures visible to the user.
            var job = dialog.TransferFile(source, destination, TransferDirection.ToPC,
                _device, CloseDialogOptions.OnSuccess).Job as IFileTransferJob;
            if (job == null) {
                return FileTransferResult.FailedOther;
            }

            // Reads report bytes read; the write results below omit that value.
            return new FileTransferResult(job.FileTransferStatus, job.FileStatus, job.TimeTaken, job.BytesRead);
        }

        /// <summary>
        /// Enqueue a file to be read from the device.
        /// </summary>
        /// <param name="source">File to read</param>
        /// <param name="destination">location to save on PC</param>
        /// <returns></returns>
        public object ReadAsync(string source, string destination) {
            // The async methods do not check IsOnline, so an offline device fails inside the
            // queued job rather than here.
            IFileTransferJob job = JobFactory.CreateReadFileJob(_device, source,
                destination, FileTransferOptions.Default, null);
            if (!Enqueue(job)) {
                // Returns null if the factory gave no job or the manager rejected it; otherwise
                // the job object is the handle for CancelTransfer and the event sender.
                return null; //Failed to queue job
            }
            
            return job;
        }
        
        /// <summary>
        /// Write a file to the device.
        /// </summary>
        /// <param name="source">file to write</param>
        /// <param name="destination">location on drive</param>
        /// <returns></returns>
        public FileTransferResult Write(string source, string destination) {
            if (!_device.IsOnline) {
                return FileTransferResult.FailedNotOnline;
            }

            var dialog = IoC.TryGetInstance<ISimpleTransferDialog>();
            if (dialog == null) {
                return FileTransferResult.FailedOther;
            }

            var job = dialog.TransferFile(source, destination, TransferDirection.FromPC,
                _device, CloseDialogOptions.OnSuccess).Job as IFileTransferJob;
            if (job == null) {
                return FileTransferResult.FailedOther;
            }

            return new FileTransferResult(job.FileTransferStatus, job.FileStatus, job.TimeTaken);
        }

        /// <summary>
        /// Write data to a file on the device.
        /// </summary>
        /// <param name="data">data to write (byte array)</param>
        /// <param name="destination">location on device to write to</param>
        /// <returns></returns>
        public FileTransferResult Write(byte[] data, string destination) {
            if (!_device.IsOnline) {
                return FileTransferResult.FailedNotOnline;
            }

            var dialog = IoC.TryGetInstance<ISimpleTransferDialog>();
            if (dialog == null) {
                return FileTransferResult.FailedOther;
            }

            var job = dialog.WriteData(data, destination, _device,
                CloseDialogOptions.OnSuccess).Job as IFileTransferJob;
            if (job == null) {
                return FileTransferResult.FailedOther;
            }

            return new FileTransferResult(job.FileTransferStatus, job.FileStatus, job.TimeTaken);
        }
        
        /// <summary>
        /// Enqueue a file to be written to the device
        /// </summary>
        /// <param name="source">Source File on PC</param>
        /// <param name="destination">location to write on device.</param>
        /// <returns></returns>
        public object WriteAsync(string source, string destination) {
            IFileTransferJob job = JobFactory.CreateWriteFileJob(_device, source,
                destination, FileTransferOptions.Default, null);
            if (!Enqueue(job)) {
                return null; //Failed to queue job
            }
            
            return job;
        }

        /// <summary>
        /// Enqueue a byte array to be written to the device.
        /// </summary>
        /// <param name="data">Byte Array to write to the device</param>
        /// <param name="destination">Where to write the data on the device.</param>
        /// <returns></returns>
        public object WriteAsync(byte[] data, string destination) {
            IFileTransferJob job = JobFactory.CreateWriteDataJob(_device, data,
                destination, FileTransferOptions.Default, null);
            if (!Enqueue(job)) {
                return null; //Failed to queue job
            }
            
            return job;
        }

        /// <summary>
        /// Request the transfer job be cancelled.
        /// </summary>
        /// <param name="job">Transfer job</param>
        public void CancelTransfer(object job) {
            // Jobs that cannot be cancelled, or objects that are not transfer jobs, are ignored
            // silently.
            if (job is ITransferJob transferJob && transferJob.CanCancel) {
                transferJob.Cancel();
            }
        }

        /// <summary>
        /// Raised when the requested job has completed.
        /// </summary>
        public event EventHandler<TransferCompleteEventArgs> FileTransferComplete;

        /// <summary>
        /// Raised when the file transfer job progress has changed.
        /// </summary>
        public event EventHandler<TransferProgressEventArgs> FileTransferProgress;

        private bool Enqueue(ITransferJob job) {
            if (job == null) {
                return false;
            }
            // Handlers are attached before queueing so no progress or completion raised straight
            // after AddJob is missed.
            job.TransferCompleted += OnJobTransferCompleted;
            job.ProgressChanged += OnJobProgressChanged;
            // The manager signals rejection with -1; in that case the handlers just attached
            // remain subscribed.
            return TransferManager.AddJob(job) != -1;
        }

        private void OnJobProgressChanged(object sender, TransferProgressEventArgs transferProgressEventArgs) {
            // Events are re-raised with the job as sender so callers can match them to the handle
            // returned when queueing.
            if (!(sender is ITransferJob job)) {
                return;
            }
            //This is a little wasteful because we are just recreateing the original object.
            FileTransferProgress?.Invoke(job, new TransferProgressEventArgs(
                transferProgressEventArgs.Progress,
                transferProgressEventArgs.FileSize, 
                transferProgressEventArgs.BytesTransferred, 
                transferProgressEventArgs.EstimatedRemainingTime));
        }

        private void OnJobTransferCompleted(object sender, EventArgs eventArgs) {
            // Completion from a job that is not an IFileTransferJob is not forwarded and its
            // handlers are not removed.
            if (sender is IFileTransferJob job) {
                //Remove events as we shouldnt need them anymore.
                job.TransferCompleted -= OnJobTransferCompleted;
                job.ProgressChanged -= OnJobProgressChanged;
                FileTransferComplete?.Invoke(job, 
                    new TransferCompleteEventArgs(
                        job.FileTransferStatus,
                        job.FileStatus, 
                        job.TimeTaken, 
                        job.BytesRead));
            }
        }
    }
    
}
