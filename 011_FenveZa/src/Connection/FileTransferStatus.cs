namespace FenveZa.Connection
{
    /// <summary>
    /// The outcome of a file transfer over a connection.
    /// </summary>
    public enum FileTransferStatus
    {
        Complete,
        // The names the transfer jobs (058), the custom menu extractor (055) and the CMP file operations (041) use for a
        // transfer that ran to its end, which the eCMP file operations report as Complete.
        Success = Complete,
        Ok = Complete,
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
