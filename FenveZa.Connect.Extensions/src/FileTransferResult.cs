using System;
using FenveZa.Connection;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Outcome of a blocking file transfer. FailedNotOnline and FailedOther are returned when no
    /// transfer took place (device offline, or no transfer dialog or job).
    /// </summary>
    public class FileTransferResult
    {
        public static readonly FileTransferResult FailedNotOnline = new FileTransferResult(FileTransferStatus.FileTransferError, FileStatus.Ok, TimeSpan.Zero);

        public static readonly FileTransferResult FailedOther = new FileTransferResult(FileTransferStatus.FileTransferError, FileStatus.Ok, TimeSpan.Zero);

        public FileTransferResult(FileTransferStatus status, FileStatus fileStatus, TimeSpan timeTaken, byte[] readFileBytes = null)
        {
            Status = status;
            FileStatus = fileStatus;
            TimeTaken = timeTaken;
            ReadFileBytes = readFileBytes;
        }

        public FileTransferStatus Status { get; }

        public FileStatus FileStatus { get; }

        public TimeSpan TimeTaken { get; }

        /// <summary>
        /// The bytes read by a read transfer; null otherwise.
        /// </summary>
        public byte[] ReadFileBytes { get; }

        /// <summary>
        /// Same rule as <see cref="TransferCompleteEventArgs.Ok"/>.
        /// </summary>
        public bool Ok => Status == FileTransferStatus.Complete && FileStatus >= FileStatus.OkStart;
    }
}
