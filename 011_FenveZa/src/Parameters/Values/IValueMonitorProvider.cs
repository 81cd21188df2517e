namespace FenveZa.Parameters.Values
{
    /// <summary>
    /// Interface to be implement an IValueMonitor provider
    /// </summary>
    public interface IValueMonitorProvider
    {
        /// <summary>
        /// Takes the caller, so each caller can be handed its own monitor.
        /// </summary>
        IValueMonitor GetMonitor(object caller);
    }
}
