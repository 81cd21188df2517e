namespace FenveZa.Services.Transfer
{
    /// <summary>
    /// Identifies the execution state of the current task
    /// </summary>
    public enum TransferProgressState 
    {
        /// <summary>
        /// The task is running without warning or error (default).
        /// </summary>
        Normal = 0,

        /// <summary>
        /// The task is paused or otherwise suspended.
        /// </summary>
        Paused = 1,

        /// <summary>
        /// The task encountered a failure other than an exception.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// The task encountered an exception.
        /// </summary>
        Error = 3
    }
}
