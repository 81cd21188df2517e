namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base
{
    using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;

    /// <summary>
    /// Special helper interface for monitored properties to have the option to see the option module status
    /// </summary>
    public interface IMonitoredOptionStatus : IMonitoredProperty
    {
        /// <summary>
        /// Gets the overall status of the option module
        /// </summary>
        DeviceStatus OptionStatus { get; }
    }

    /// <summary>
    /// Lifecycle: Initialise registers the parameter monitors. Update then receives values, and
    /// callers can use DetermineRelevance first to filter them by parameter number. RemoveMonitors
    /// must be given the same value monitor so registration is undone when the property is no
    /// longer wanted. IMonitoredOptionStatus and IMonitoredSlotFirmware extend this with option
    /// status and slot firmware.
    /// </summary>
    public interface IMonitoredProperty : IConnectedProperty
    {
        /// <summary>
        /// Initialise the monitors required to monitor parameters during comms
        /// </summary>
        /// <param name="valueMonitor">The parameter value monitor.</param>
        void Initialise(IValueMonitor valueMonitor);

        /// <summary>
        ///  Work out whether the passed parameter is relevant.
        /// </summary>
        /// <param name="parameterNumber">The parameter number to determine if relevant.</param>
        /// <returns>true if relevant; otherwise false.</returns>
        bool DetermineRelevance(ParameterNumber parameterNumber);

        /// <summary>
        /// Update the connected value if the new value pertains to this connected property.
        /// </summary>
        /// <param name="parameterNumber">Parameter number from the original value.</param>
        /// <param name="newValue">The actual value.</param>
        void Update(ParameterNumber parameterNumber, PValue newValue);

        /// <summary>
        /// If no longer interested in this connected value, remove this object from parameter
        /// value monitoring.
        /// </summary>
        /// <param name="valueMonitor">The value monitor to remove from.</param>
        void RemoveMonitors(IValueMonitor valueMonitor);
    }

    /// <summary>
    /// Special helper interface for monitored properties to have the option to see slot firmware version
    /// </summary>
    public interface IMonitoredSlotFirmware : IMonitoredProperty
    {
        /// <summary>
        /// Gets the firmware version required
        /// </summary>
        int FirmwareVersion { get; }
    }
}
