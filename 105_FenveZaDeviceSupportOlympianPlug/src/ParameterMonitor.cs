/*
 * Attaches and detaches PropertyChanged handlers on a device's parameters, so that a value change
 * is re-raised on the owning device as a variable, unit or destination event. MonitorParameter
 * looks the parameter up by name and skips it when it is invisible. On add it removes and then
 * re-adds each chosen handler, and then calls SetMonitoring with the add flag. The three handlers
 * share IsOKParameterStatus as their filter.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using System.ComponentModel;
using System.Diagnostics;

namespace FenveZa.DeviceSupport.Olympian.Plugins
{
    internal static class ParameterMonitor
    {
        /// <summary>
        /// Returns true, with the owning device, only for a change to the Value property from an
        /// IParameter whose value status is Ok and whose parent menu's device implements
        /// IDevicePluginSupport. Every other change is dropped.
        /// </summary>
        private static bool IsOKParameterStatus(object sender, PropertyChangedEventArgs e, out IDevicePluginSupport device)
        {
            device = null;
            if (e.PropertyName == nameof(IParameter.Value))
            {
                if (sender is IParameter parameter)
                {
                    if (parameter.Value.StatusOk)
                    {
                        device = parameter?.ParentMenu?.ParentDevice as IDevicePluginSupport;
                    }
                }
            }
            return (device != null);
        }

        private static void OnDestinationValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsOKParameterStatus(sender, e, out IDevicePluginSupport device))
            {
                device.RaiseDestinationEvent(sender, e);
            }
        }

        private static void OnUnitDependentValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsOKParameterStatus(sender, e, out IDevicePluginSupport device))
            {
                device.RaiseUnitEvent(sender, e);
            }
        }

        private static void OnVariableMinMaxDependentValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsOKParameterStatus(sender, e, out IDevicePluginSupport device))
            {
                device.RaiseVariableEvent(sender, e);
            }
        }

        /// <summary>
        /// The form the mode plugin uses for parameters that limits depend on: the variable event
        /// only. No value cache is kept here, so lazyCacheOverride changes nothing.
        /// </summary>
        internal static void MonitorParameter(IDevice device, string paramName, bool add, bool lazyCacheOverride = false)
        {
            MonitorParameter(device, paramName, add, true, false, false);
        }

        internal static void MonitorParameter(IDevice device, string paramName, bool add, bool variableEvent, bool unitEvent, bool destinationEvent)
        {
            var param = device.Parameter(paramName);
            // An invisible parameter is skipped silently on both add and remove: no handler
            // change, no SetMonitoring call and no trace message.
            if (param != null && param.Visible)
            {
                if (add)
                {
                    if (variableEvent)
                    {
                        // Removing first makes a repeated add harmless, because the handler ends
                        // up attached once rather than twice.
                        param.PropertyChanged -= OnVariableMinMaxDependentValueChanged;
                        param.PropertyChanged += OnVariableMinMaxDependentValueChanged;
                    }

                    if (unitEvent)
                    {
                        param.PropertyChanged -= OnUnitDependentValueChanged;
                        param.PropertyChanged += OnUnitDependentValueChanged;
                    }

                    if (destinationEvent)
                    {
                        param.PropertyChanged -= OnDestinationValueChanged;
                        param.PropertyChanged += OnDestinationValueChanged;
                    }

                    param.SetMonitoring(device, true);
                }
                else
                {
                    if (variableEvent)
                    {
                        param.PropertyChanged -= OnVariableMinMaxDependentValueChanged;
                    }

                    if (unitEvent)
                    {
                        param.PropertyChanged -= OnUnitDependentValueChanged;
                    }

                    if (destinationEvent)
                    {
                        param.PropertyChanged -= OnDestinationValueChanged;
                    }

                    param.SetMonitoring(device, false);
                }
            }
            else if (param == null)
            {
                // A missing parameter is only traced, not thrown, so callers carry on through the
                // rest of their list.
                Trace.TraceError("Parameter  " + paramName + " does not exist");
            }
        }
    }
}
