using System;

// ReSharper disable once CheckNamespace
namespace FenveZa.Connection
{
    public class TransferCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// The <see cref="FileTransferStatus"/> from the file transfer operation.
        /// </summary>
        /// <returns></returns>
        public FileTransferStatus Status { get; }

        /// <summary>
        /// The final <see cref="FileStatus"/> code after the file transfer operation, 
        /// which may be important when <see cref="Status"/> is <see cref="FileTransferStatus.Failed"/>.
        /// </summary>
        /// <returns></returns>
        public FileStatus FileStatus { get; }

        /// <summary>
        /// If the file transfer is read file, then this is a byte array of the contents read
        /// from the device, otherwise it is null.
        /// </summary>
        /// <value>Read file bytes, or null if this was not a read file operation.</value>
        public byte[] ReadFileBytes { get; }

        /// <summary>
        /// Both conditions must hold: a Complete transfer whose file status is below OkStart is not
        /// Ok. This depends on the FileStatus ordering.
        /// </summary>
        public bool Ok { get { return Status == FileTransferStatus.Complete && FileStatus >= FileStatus.OkStart; } }

        /// <summary>
        /// Gets the time the transfer operation took (if it had finished).
        /// </summary>
        /// <returns></returns>
        public TimeSpan TimeTaken { get; }

        /// <summary>
        /// Constructs in instance of <see cref="TransferCompleteEventArgs"/>.
        /// </summary>
        /// <param name="status">Transfer status.</param>
        /// <param name="fileStatus">Final file status</param>
        /// <param name="timeTaken">Time taken for operation</param>
        public TransferCompleteEventArgs(FileTransferStatus status, FileStatus fileStatus, TimeSpan timeTaken)
        {
            // This overload leaves ReadFileBytes null.
            this.Status = status;
            this.FileStatus = fileStatus;
            TimeTaken = timeTaken;
        }

        /// <summary>
        /// Constructs in instance of <see cref="TransferCompleteEventArgs"/>.
        /// </summary>
        /// <param name="status">Transfer status.</param>
        /// <param name="fileStatus">Final file status</param>
        /// <param name="timeTaken">Time taken for operation</param>
        /// <param name="byteArray">The byte array of the contents read from the device (or null
        /// if this was not a read operation).</param>
        public TransferCompleteEventArgs(FileTransferStatus status, FileStatus fileStatus, TimeSpan timeTaken, byte[] byteArray )
        {
            this.Status = status;
            this.FileStatus = fileStatus;
            this.TimeTaken = timeTaken;
            ReadFileBytes = byteArray;
        }
    }

    public class TransferProgressEventArgs : EventArgs
    {
        // Progress as a percentage, 0 indicates no progress, 100 indicates completion
        public int Progress { get; private set; }                    
        public int FileSize { get; private set; }
        public int BytesTransferred { get; private set; }
        public TimeSpan EstimatedRemainingTime { get; private set; }
        public TransferProgressState ProgressState { get; set; }


        /// <summary>
        /// A file size and byte count of -1 mean unknown, and TimeSpan.MinValue means unknown
        /// remaining time.
        /// </summary>
        public TransferProgressEventArgs(int progress)
            : this(progress, -1, -1, TimeSpan.MinValue)
        {
            // The chained constructor has already run, so this replaces its MinValue with zero
            // once progress reaches 100.
            if (progress == 100) { EstimatedRemainingTime = TimeSpan.Zero; }
        }

        public TransferProgressEventArgs(int progress, int fileSize, int bytesTransferred)
            : this(progress, fileSize, bytesTransferred, TimeSpan.MinValue)
        {
            // The parameter is tested rather than the property, so this still applies when the
            // main constructor has forced Progress to -1.
            if (progress == 100) { EstimatedRemainingTime = TimeSpan.Zero; }
        }


        public TransferProgressEventArgs(int progress, int fileSize, int bytesTransferred, TimeSpan timeRemaining)
        {
            Progress = progress;
            FileSize = fileSize;
            BytesTransferred = bytesTransferred;
            EstimatedRemainingTime = timeRemaining;
            // A size of 0 with bytes already sent forces Progress to -1 whatever was passed in.
            // The -1 sizes from the shorter constructor do not trigger it.
            if (FileSize == 0 && BytesTransferred > 0)
            {
                // File transfer is progressing but we don't know the size
                this.Progress = -1;
            }
        }
    }
	
	
	
	/// <summary>
    /// Defines some options which clients using <see cref="ICommsServer.ReadFileAsync"/> and
    /// <see cref="ICommsServer.WriteFileAsync"/>.
    /// </summary>
    public class FileReadWriteOptions
    {
        /// <summary>
        /// Zero in each property means the communication default is used.
        /// </summary>
        public FileReadWriteOptions(){Timeout = 0;WriteBufferSize = 0;PostWriteDelay = 0;}


        /// <summary>
        /// A new instance is built on every call, so changes made by one caller do not leak to
        /// others.
        /// </summary>
        public static FileReadWriteOptions Default
        {
            get { return new FileReadWriteOptions(); }
        }

        /// <summary>
        /// The operation timeout to be used for this operation. Set to zero to use the default value.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Set a size of buffer in bytes to use for this write file operation. Set to zero to use internal heuristics
        /// the default value.
        /// </summary>
        public int WriteBufferSize { get; set; }

        /// <summary>
        /// With many drives, when a parameter file is written, there is a delay afterwards
        /// that the drive needs to permanently save the data. 
        /// Until this has been done, any further communication with the drive will 
        /// change the value of the data to what is already in the non-volatile memory now.
        /// To ensure this internal save has been 'given' sufficient time to carry out,
        /// programming protocols will give a post-file-write delay of about 1.5 seconds.
        /// This is this value; passing Zero will revert this operation to the communication's default.
        /// </summary>
        public int PostWriteDelay { get; set; }
    }
}
