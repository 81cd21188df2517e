namespace FenveZa.Services.Transfer
{
    /// <summary>
    /// Defines the direction a transfer takes
    /// </summary>
    public enum TransferDirection
    {
        /// <summary>
        /// ToDevice writes to the drive; FromDevice reads from it.
        /// </summary>
        ToDevice = 0,
        FromDevice = 1
    }
}
