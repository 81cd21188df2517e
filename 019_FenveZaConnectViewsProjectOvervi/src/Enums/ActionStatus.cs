namespace FenveZa.Connect.Views.ProjectOverview.Enums
{
    /// <summary>
    /// The ActionStatus Enums show the current status of a Flow or Stage that does not fit
    /// into a ProgressState
    /// </summary>
    public enum ActionStatus
    {
        /// <summary>
        /// Values are implicit, so NotStarted is 0 and the default. Inserting a member renumbers
        /// every later one.
        /// </summary>
        NotStarted,
        Pending,
        InProgress,
        Done,
        Error,
        Skipped,
        AwaitingReset,
        AwaitingComms,
        Aborted,
        None
    }
}
