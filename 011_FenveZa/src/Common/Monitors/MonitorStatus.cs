namespace FenveZa.Common.Monitors
{
    /// <summary>
    /// The state of a monitor's last refresh.
    /// </summary>
    public enum MonitorStatus
    {
        Idle,
        Refreshing,
        Invalid
    }
}
