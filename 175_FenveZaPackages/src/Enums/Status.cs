namespace FenveZa.Packages.Enums
{
    /// <summary>
    /// Provides information of the state of the package destination or source.
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Ready to begin a folder transfer process.
        /// </summary>
        Ready = 0,
        /// <summary>
        /// A folder transfer is in progress
        /// </summary>
        InProgress = 1,
        /// <summary>
        /// Process has failed.
        /// </summary>
        Failed = 2,
        /// <summary>
        /// Process has completed and passed.
        /// </summary>
        Complete = 3
    };
}
