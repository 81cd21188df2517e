namespace FenveZa.Common.Monitors
{
    /// <summary>
    /// A named monitor of a device that can be refreshed.
    /// </summary>
    public interface IMonitor
    {
        string Name { get; }

        MonitorStatus MonitorStatus { get; }

        void Refresh();
    }
}
