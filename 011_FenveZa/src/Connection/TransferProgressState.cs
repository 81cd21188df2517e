namespace FenveZa.Connection
{
    /// <summary>
    /// The state reported with a file transfer progress step.
    /// </summary>
    public enum TransferProgressState
    {
        None,
        NotStarted,
        Transferring,
        IncrementComplete,
        RetryRequested,
        FinishedSuccessfully,
        Failed
    }
}
