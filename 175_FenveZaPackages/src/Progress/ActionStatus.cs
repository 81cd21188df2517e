namespace FenveZa.Packages.Progress
{
    /// <summary>
    /// Statuses to report for a folder process.
    /// </summary>
    public enum ActionStatus
    {
        /// <summary>
        /// The process of executing an action has started.
        /// </summary>
        Started,
        /// <summary>
        /// The action is withing an action is in progress.
        /// </summary>
        InProgress,
        /// <summary>
        /// The process of executing an action has completed.
        /// </summary>
        Complete,
        /// <summary>
        /// The process of executing an action has failed.
        /// </summary>
        Failed,
        /// <summary>
        /// The action has failed after all of its retries.
        /// </summary>
        FailedAfterRetries,
        /// <summary>
        /// The action has failed but the script continues.
        /// </summary>
        ContinuingOnError,
        /// <summary>
        /// The action is being retried.
        /// </summary>
        Retrying,
        /// <summary>
        /// Part of UI is waiting until all actions are ready send Start command
        /// </summary>
        Ready,
        /// <summary>
        /// Reported when a retry attempt succeeds.
        /// </summary>
        CompleteOnRetry,
        /// <summary>
        /// The same as ContinuingOnError, but reported when the parent action is itself being
        /// retried.
        /// </summary>
        ContinuingOnErrorAfterRetry
    }
}
