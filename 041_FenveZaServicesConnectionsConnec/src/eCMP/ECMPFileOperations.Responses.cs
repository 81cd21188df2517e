using System;
using FenveZa.Connection;
using FenveZa.CommsServer;

namespace FenveZa.Services.Connections.ConnectionManager.eCMP
{
    internal sealed partial class ECMPFileOperations
    {
        /// <summary>
        ///   Called when the comms user answers the file request: the link is released and
        ///   FileTransferComplete reports the outcome (with the bytes of a byte read).
        /// </summary>
        private void OnCommsResponse(ASynchronousCommsUser user, object responseData, T_RESPONSE_STATUS responseStatus)
        {
            T_FILE_STATUS? targetStatus = null;
            byte[] bytes = null;
            switch (responseData)
            {
                case FileReadBytesMessageResponse readBytes:
                    targetStatus = readBytes.Status;
                    bytes = readBytes.Bytes;
                    break;
                case FileReadDiskMessageResponse readDisk:
                    targetStatus = readDisk.Status;
                    break;
                case FileWriteDiskMessageResponse writeDisk:
                    targetStatus = writeDisk.Status;
                    break;
                case FileWriteBytesMessageResponse writeBytes:
                    targetStatus = writeBytes.Status;
                    break;
                case FileDeleteMessageResponse delete:
                    targetStatus = delete.Status;
                    break;
                case FileIsWriteOnlyCheckMessageResponse writeOnly:
                    targetStatus = writeOnly.FileStatus;
                    break;
            }

            FileTransferStatus xferStatus;
            FileStatus status;
            if (responseStatus == T_RESPONSE_STATUS.RESPONSE_TIMED_OUT || targetStatus == T_FILE_STATUS.FAIL_TIMEOUT)
            {
                xferStatus = FileTransferStatus.Timeout;
                status = FileStatus.Timeout;
            }
            else if (responseStatus == T_RESPONSE_STATUS.OK && targetStatus.HasValue)
            {
                // The transfer ran; the target's verdict on the file is carried in status.
                xferStatus = FileTransferStatus.Complete;
                status = targetStatus.Value >= T_FILE_STATUS.OK ? FileStatus.Ok : FileStatus.CouldNotReadFile;
            }
            else
            {
                xferStatus = FileTransferStatus.FileTransferError;
                status = FileStatus.CouldNotReadFile;
            }

            // The link is released before subscribers run, so a handler can start the next
            // transfer.
            Cleanup();
            FileTransferComplete?.Invoke(this, new TransferCompleteEventArgs(xferStatus, status, DateTime.Now - _onlineTime, bytes));
        }
    }
}
