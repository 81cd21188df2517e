namespace FenveZa.Connection
{
    /// <summary>
    /// The outcome of a file transfer over a connection.
    /// </summary>
    public enum FileTransferStatus
    {
        Complete,
        Success,
        Ok,
        Timeout,
        TimeoutRetryable,
        FileTransferError,
        DriveSpecificError,
        Unknown,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Cancelled,
        OperationCancelled = Cancelled,
        Overrun,
        Unread,
        InputBufferTooLarge,
        FailedInitialiseTransfer,
        FileOpenError,
        // The name the encoder nameplate upload (FenveZa.Setup.Controls.MotorAndFeedback) retries on.
        OpenFailed = FileOpenError
    }
}
