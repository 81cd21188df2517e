using System;

namespace FenveZa.CommsServer
{
    public class FileTransferProgressChangedEventArgs : EventArgs
    {
	    /// <summary>
        /// Whole size of the file being uploaded/downloaded as at this moment
        /// </summary>
        public int FileSize { get; protected set; }

        /// <summary>
        /// Number of bytes transferred since the start of the transfer
        /// </summary>
        public int BytesTransferred { get; protected set; }

        /// <summary> Name of file being transferred </summary>
        public string TargetFileName { get; protected set; }

        /// <summary> The bytes read in the last chunk received </summary>
        public byte[] LatestBytesRead { get; protected set; }

        /// <summary> Percentage progress as an integer number (0-100) </summary>
        public int ProgressPercentage { get; protected set; }

        /// <summary> Elapsed time since start of transfer </summary>
        public TimeSpan ElapsedTime { get;  protected set; }
      
        /// <summary> Constructor </summary>
        /// <param name="targetFileName">Name of file</param>
        /// <param name="fileSize">Total file size</param>
        /// <param name="bytesTransferred">Bytes transferred so far</param>
        /// <param name="latestBytesRead">The bytes read in the last chunk received</param>
        /// <param name="elapsedTime">Elapsed time since start of transfer</param>
        public FileTransferProgressChangedEventArgs(string targetFileName, int fileSize, int bytesTransferred, byte[] latestBytesRead, TimeSpan elapsedTime)
        {
            TargetFileName = targetFileName;
            FileSize = fileSize;
            BytesTransferred = bytesTransferred;
            LatestBytesRead = latestBytesRead;
            // A fileSize of 0 or less reports 100 percent, so an empty file shows as complete.
            var progressPercentage = 100;

            if (fileSize > 0)
            {
                // Integer division truncates, so 999 of 1000 bytes gives 99 and 250 of 1000 gives
                // 25.
                progressPercentage = (bytesTransferred * 100) / fileSize;
            }

            // Clamped to 0 to 100, so a negative count or more bytes than fileSize still gives a
            // valid percentage.
            progressPercentage = progressPercentage < 0 ? 0 : progressPercentage > 100 ? 100 : progressPercentage;
            ProgressPercentage = progressPercentage;
            ElapsedTime = elapsedTime;
        }
    }
}
