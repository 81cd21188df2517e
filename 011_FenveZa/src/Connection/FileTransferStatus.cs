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
        Unknown
    }
}
