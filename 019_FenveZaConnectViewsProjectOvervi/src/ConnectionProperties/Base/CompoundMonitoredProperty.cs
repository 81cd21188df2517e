/*
 * Groups several single-parameter properties behind one IMonitoredProperty, so a value spread over
 * several drive parameters can be handled as one item. Subclasses must fill
 * SimpleMonitoredProperties in their constructors before any member here runs. Initialise and
 * RemoveMonitors go to every part. Relevance checks and updates are matched to parts by parameter
 * number.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Views.ProjectOverview.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base
{
    internal abstract class CompoundMonitoredProperty : IMonitoredProperty
    {
        protected CompoundMonitoredProperty()
        {
        }

        public IEnumerable<SimpleMonitoredProperty> SimpleMonitoredProperties { get; protected set; }

        public void Initialise(IValueMonitor valueMonitor)
        {
            foreach (SimpleMonitoredProperty monitoredProperty in SimpleMonitoredProperties)
            {
                monitoredProperty.Initialise(valueMonitor);
            }
        }

        public bool DetermineRelevance(ParameterNumber parameterNumber)
        {
            return SimpleMonitoredProperties.Any(p => p.DetermineRelevance(parameterNumber));
        }

        public virtual void Update(ParameterNumber parameterNumber, PValue newValue)
        {
            // Only the first part whose parameter matches gets the value, so parts that share a
            // parameter number would not all update. With no match the call does nothing.
            SimpleMonitoredProperty monitoredProperty = SimpleMonitoredProperties.FirstOrDefault(p => p.DetermineRelevance(parameterNumber));
            monitoredProperty?.Update(newValue);
        }

        public void RemoveMonitors(IValueMonitor valueMonitor)
        {
            foreach (SimpleMonitoredProperty monitoredProperty in SimpleMonitoredProperties)
            {
                valueMonitor.RemoveMonitor(monitoredProperty.MonitoredParameterNumber);
            }
        }
    }
}
