/*
 * Reads an encoder nameplate from a connected drive as an asynchronous file transfer and publishes
 * the outcome through change-notifying properties. TryUpload resets the state and, when the
 * device's value provider is an IConnection, attaches progress and completion handlers to its file
 * operations and sends a read request. The result arrives later in OnFileTransferComplete, which
 * parses the bytes and sets Nameplate, Success, Progress and UploadComplete. If the drive reports
 * OpenFailed, one retry is scheduled after a delay and reuses the handlers that are still
 * attached.
 */
using FenveZa.Common.Utils;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.Mechanical.Feedback;
using FenveZa.Setup.ViewModels;
using NLog;
using System;


namespace FenveZa.Setup.Controls.MotorAndFeedback.Models
{
    public class EncoderNameplateUploader : PropertyChangedBase
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Delay before the single retry that follows an OpenFailed status.
        /// </summary>
        private const int SecondsToRetryAfterFailedOpen = 5;
        private IEncoderNameplate _nameplate;
        private int _progress;
        private bool _uploadComplete;
        private bool _success;
        /// <summary>
        /// Set while a retry is pending or running, so a second OpenFailed ends the upload instead
        /// of scheduling another retry.
        /// </summary>
        private bool _isRetryingAfterFailedOpen;

        public bool UploadComplete
        {
            get { return _uploadComplete; }
            private set
            {
                if (value == _uploadComplete)
                    return;

                _uploadComplete = value;
                OnPropertyChanged(nameof(UploadComplete));
            }
        }

        public IEncoderNameplate Nameplate
        {
            get { return _nameplate; }
            private set
            {
                if (Equals(value, _nameplate))
                    return;

                _nameplate = value;
                OnPropertyChanged(nameof(Nameplate));
            }
        }

        public int Progress
        {
            get { return _progress; }
            private set
            {
                if (value == _progress)
                    return;

                _progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        public bool Success
        {
            get { return _success; }
            private set
            {
                if (value == _success)
                    return;

                _success = value;
                OnPropertyChanged(nameof(Success));
            }
        }

        /// <summary>
        /// Returns true only when the read request was sent. The upload's result comes later
        /// through UploadComplete and Success. It is false for a null device, a provider that is
        /// not an IConnection, or a refused request.
        /// </summary>
        public bool TryUpload(IDevice device)
        {
            Nameplate = null;
            Progress = 0;
            Success = false;
            // The backing field is set directly, so this reset raises no change notification.
            _uploadComplete = false;
            return device != null && Upload(device);

        }

        private bool Upload(IDevice device)
        {
            var connection = device?.ValueProvider as IConnection;
            return connection != null && Upload(connection.FileOperations);
        }

        /// <summary>
        /// The retry passes hookEvents false because the first attempt's handlers are still
        /// attached, and attaching them again would run each handler twice per event.
        /// </summary>
        private bool Upload(ICommsFileOperations fileOperations, bool hookEvents = true)
        {
            if (fileOperations != null)
            {
                if (hookEvents)
                {
                    fileOperations.FileTransferComplete += OnFileTransferComplete;
                    fileOperations.FileTransferProgressChanged += OnFileTransferProgressChanged;
                }

                // When the request is accepted, the handlers stay attached until
                // OnFileTransferComplete detaches them.
                if (fileOperations.ReadFileBytes("/enc/101", FileReadWriteOptions.Default))
                {
                    return true;
                }

                Logger.Warn("Failed to send request for electronic nameplate");
                // The handlers are detached here because a request that was not sent produces no
                // completion event to detach them.
                fileOperations.FileTransferComplete -= OnFileTransferComplete;
                fileOperations.FileTransferProgressChanged -= OnFileTransferProgressChanged;
            }

            return false;
        }

        private void OnFileTransferProgressChanged(object sender, TransferProgressEventArgs e)
        {
            Progress = e.Progress;
        }

        private void OnFileTransferComplete(object sender, TransferCompleteEventArgs e)
        {
            // The sender is needed to detach the handlers and to retry. If it is not
            // ICommsFileOperations, the final state is still set below.
            var ops = sender as ICommsFileOperations;
            if (ops != null)
            {
                // Bytes are parsed only when the transfer reports Ok. Success still follows e.Ok
                // even if parsing yields null.
                Nameplate = e.Ok ? MechanicalDeviceProvider.GetEncoderNameplate(e.ReadFileBytes) : null;

                // Only an OpenFailed with no nameplate, on the first attempt, is retried. Every
                // other outcome falls through and finishes the upload.
                if (Nameplate == null && e.Status == FileTransferStatus.OpenFailed && !this._isRetryingAfterFailedOpen)
                {
                    this._isRetryingAfterFailedOpen = true;
                    Progress = 0;
                    // If we've failed to open the file, this is likely because the drive needs some time to make it available
                    // so let's try again in a few seconds
                    DeferredAction.Create(() =>
                    {
                        // If the retry request cannot be sent, no completion event will follow, so
                        // the upload is finished as failed here. Otherwise the next completion
                        // event ends it.
                        if (!this.Upload(ops, hookEvents: false))
                        {
                            this._isRetryingAfterFailedOpen = false;
                            Success = false;
                            Progress = 100;
                            UploadComplete = true;
                        }
                    }).Defer(TimeSpan.FromSeconds(SecondsToRetryAfterFailedOpen));
                    // Returns early so the handlers stay attached and UploadComplete stays false
                    // while the retry is pending.
                    return;
                }

                ops.FileTransferComplete -= OnFileTransferComplete;
                ops.FileTransferProgressChanged -= OnFileTransferProgressChanged;
                Logger.Debug($"Upload Complete - Success={e.Ok} ");
                // Cleared so that a later TryUpload can retry once again.
                this._isRetryingAfterFailedOpen = false;
            }

            Success = e.Ok;
            Progress = 100;
            UploadComplete = true;
        }
    }
}
