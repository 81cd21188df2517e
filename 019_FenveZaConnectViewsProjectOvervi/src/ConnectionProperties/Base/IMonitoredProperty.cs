/*
 * A property fed by a value monitor. Initialise registers monitors, DetermineRelevance filters
 * incoming parameter numbers, Update receives values, and RemoveMonitors unregisters them.
 */
namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base
{
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;

    public interface IMonitoredProperty : IConnectedProperty
    {
        void Initialise(IValueMonitor valueMonitor);

        bool DetermineRelevance(ParameterNumber parameterNumber);

        void Update(ParameterNumber parameterNumber, PValue newValue);

        void RemoveMonitors(IValueMonitor valueMonitor);
    }
}
