namespace FenveZa.Comms.UI.ViewModels
{
    /// <summary>
    /// Status of device scan task.
    /// </summary>
    public enum ScanTaskStatus
    {
        /// <summary>
        /// Tasks begin as Pending; Completed and Failed are the end states.
        /// </summary>
        Pending,
        Active,
        Completed,
        Failed
    }
}
