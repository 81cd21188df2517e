namespace FenveZa.Connect.Views.ProjectOverview.Enums
{
    /// <summary>
    /// None is the first member and so the default value. Values are implicit, so reordering
    /// changes them.
    /// </summary>
    public enum MultiDeviceCommandState
    {
        /// <summary>
        /// Initial state.
        /// </summary>
        None,

        /// <summary>
        /// Command execution is running.
        /// </summary>
        Running,

        /// <summary>
        /// Command execution is aborted.
        /// </summary>
        Aborted,

        /// <summary>
        /// Command execution is paused.
        /// </summary>
        Paused
    }
}
