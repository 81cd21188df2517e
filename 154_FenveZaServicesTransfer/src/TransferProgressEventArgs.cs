using System;

namespace FenveZa.Services.Transfer
{
    /// <summary>
    /// Progress report for a transfer; Progress is a percentage, or -1 when the total is unknown.
    /// </summary>
    public class TransferProgressEventArgs : EventArgs
    {
        /// <summary>
        /// File size and byte count are -1 here, meaning not reported.
        /// </summary>
        public TransferProgressEventArgs(int progress)
            : this(progress, -1, -1, TimeSpan.MinValue)
        {
            // Only a finished transfer gets a known zero remaining time; otherwise it stays
            // TimeSpan.MinValue, meaning unknown.
            if (progress == 100)
            {
                EstimatedRemainingTime = TimeSpan.Zero;
            }
        }

        public TransferProgressEventArgs(int progress, int fileSize, int bytesTransferred)
            : this(progress, fileSize, bytesTransferred, TimeSpan.MinValue)
        {
            if (progress == 100)
            {
                EstimatedRemainingTime = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// timeRemaining of TimeSpan.MinValue means no estimate.
        /// </summary>
        public TransferProgressEventArgs(int progress, int fileSize, int bytesTransferred, TimeSpan timeRemaining)
        {
            Progress = progress;
            FileSize = fileSize;
            BytesTransferred = bytesTransferred;
            EstimatedRemainingTime = timeRemaining;

            // If the file size if not set then we don't know the total progress - the progress can only relate to the number
            // of bytes transferred. Therefore the progress needs to be set to an 'unknown' value so that callers know they 
            // need to deal with it accordingly.
            if (FileSize == 0 && BytesTransferred > 0)
            {
                // For example, 4096 bytes sent with a file size of 0 gives Progress -1, not a
                // percentage.
                Progress = -1;
            }
        }

        public int Progress { get; private set; }

        public int FileSize { get; private set; }

        public int BytesTransferred { get; private set; }

        public TimeSpan EstimatedRemainingTime { get; private set; }

        /// <summary>
        /// Settable after construction so the sender can flag warnings or errors on the same
        /// report.
        /// </summary>
        public TransferProgressState ProgressState { get; set; }
    }
}
