using System;
using FenveZa.Connection;
using FenveZa.CommsServer;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Communications
{
    /// <summary>
    /// The file-disk response handler and the comms status conversion the file handlers report through.
    /// </summary>
    public partial class SafeComms
    {
        private void OnFileDiskResponse(object responseData, T_RESPONSE_STATUS status)
        {
            AssertThreadAffinity();

            _busy = false;

            var fileStatus = ((FileWriteDiskMessageResponse)responseData).Status;

            var handler = FileTransferComplete;
            if (handler != null)
            {
                Logger.Trace("Safe comms OnFileDiskResponse() response: File transfer status:{0}, File status:{1}", status, fileStatus);

                handler(this, new TransferCompleteEventArgs(ToTransferStatus(status), fileStatus.ToConnectionFileStatus(), (DateTime.Now - _onlineTime), null));
            }
        }

        /// <summary>
        /// The outcome of a file transfer for the comms server's response status: the device's file status
        /// carries the detail where the device answered with a failure.
        /// </summary>
        private static FileTransferStatus ToTransferStatus(T_RESPONSE_STATUS status)
        {
            switch (status)
            {
                case T_RESPONSE_STATUS.OK:
                    return FileTransferStatus.Complete;
                case T_RESPONSE_STATUS.RESPONSE_TIMED_OUT:
                    return FileTransferStatus.Timeout;
                case T_RESPONSE_STATUS.FAILED_CANCELLED:
                    return FileTransferStatus.Cancelled;
                case T_RESPONSE_STATUS.FAILED_FILE_NOT_OPENED:
                case T_RESPONSE_STATUS.FAILED_FILE_UNABLE_TO_READ_FROM_DISK:
                    return FileTransferStatus.FileOpenError;
                case T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE:
                    return FileTransferStatus.DriveSpecificError;
                default:
                    return FileTransferStatus.FileTransferError;
            }
        }
    }
}
