namespace FenveZa.Virgo.Project.ProjectWorkspace.Options
{
    /// <summary>
    /// The various states of progress state files
    /// </summary>
    internal enum ProgressState
    {
        /// <summary>
        /// The operation is not active.
        /// </summary>
        NotActive,

        /// <summary>
        /// The operation is in progress.
        /// </summary>
        InProgress,

        /// <summary>
        /// The operation is cancelling
        /// </summary>
        Cancelling,

        /// <summary>
        /// The operation was cancelled
        /// </summary>
        Cancelled,

        /// <summary>
        /// The operation has completed
        /// </summary>
        Completed
    }
}
