using System.ComponentModel;
using System.Diagnostics;

using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Helium.Plugins
{
    /// <summary>
    /// Helper class to monitor parameters and raise events when there are changes to their properties.
    /// </summary>
    internal static class ParameterMonitor
    {
        /// <summary>
        /// Confirm sender is a parameter whose property has changed and obtain it's IDevicePluginSupport handle.
        /// </summary>
        /// <param name="sender"> The parameter that has changed.</param>
        /// <param name="e"> eventargs.PropertyName is the property that has been changed.</param>
        /// <param name="device"> Included to allow device event to be raised.</param>
        /// <returns> True if change is valid, FALSE otherwise.</returns>
        private static bool IsOKParameterStatus(object sender, PropertyChangedEventArgs e, out IDevicePluginSupport device)
        {
            // Cleared first so the out parameter is assigned on every path, including when the
            // event is ignored.
            device = null;

            // Only changes to Value are acted on; notifications for any other property name raise
            // no device event.
            if (e.PropertyName == "Value")
            {
                IParameter parameter = sender as IParameter;

                if (parameter != null)
                {
                    // A value whose status is not OK raises no device event.
                    if (parameter.Value.StatusOk)
                    {
                        // A parameter with no parent menu, no parent device, or a device that does
                        // not implement IDevicePluginSupport gives null here, and the event is
                        // dropped.
                        device = parameter?.ParentMenu?.ParentDevice as IDevicePluginSupport;
                    }
                }
            }

            // True only when the name is Value, the sender is an IParameter with an OK value and a
            // plugin-support device was found.
            return device != null;
        }

        /// <summary>
        /// Handle any parameter changes that could affect the devices destination value.
        /// </summary>
        /// <param name="sender"> The parameter that has changed.</param>
        /// <param name="e"> eventargs.PropertyName is the property that has been changed.</param>
        private static void OnDestinationValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsOKParameterStatus(sender, e, out IDevicePluginSupport device))
            {
                device.RaiseDestinationEvent(sender, e);
            }
        }

        /// <summary>
        /// Handle any parameter changes that could affect the devices unit value.
        /// </summary>
        /// <param name="sender"> The parameter that has changed.</param>
        /// <param name="e"> eventargs.PropertyName is the property that has been changed.</param>
        private static void OnUnitDependentValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsOKParameterStatus(sender, e, out IDevicePluginSupport device))
            {
                device.RaiseUnitEvent(sender, e);
            }
        }

        /// <summary>
        /// Handle any parameter changes that could affect the devices variable minimum or maximum.
        /// </summary>
        /// <param name="sender"> The parameter that has changed.</param>
        /// <param name="e"> eventargs.PropertyName is the property that has been changed.</param>
        private static void OnVariableMinMaxDependentValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsOKParameterStatus(sender, e, out IDevicePluginSupport device))
            {
                device.RaiseVariableEvent(sender, e);
            }
        }

        /// <summary>
        /// Add or remove specified device parameter to be monitored and raise a plugin event.
        /// </summary>
        /// <param name="device"> Allows us to access any parameter.</param>
        /// <param name="paramName"> Parameters we wish to monitor.</param>
        /// <param name="add"> True if we wish to monitor the specified parameter, FALSE if we no longer wish to monitor.</param>
        /// <param name="variableEvent"> True for variable event, FALSE otherwise.</param>
        /// <param name="unitEvent"> True for unit event, FALSE otherwise.</param>
        /// <param name="destinationEvent"> True for destination event, FALSE otherwise.</param>
        internal static void MonitorParameter(IDevice device, string paramName, bool add, bool variableEvent, bool unitEvent, bool destinationEvent)
        {
            // A null result passes through the cast and is reported below.
            IParameter param = device.Parameter(paramName);

            // Hidden parameters are skipped in both directions: no handlers are attached or
            // detached and the monitoring flag is left as it was.
            if (param != null && param.Visible)
            {
                if (add)
                {
                    if (variableEvent)
                    {
                        // Removing before adding keeps at most one subscription per handler, so
                        // repeated calls with add set do not make one change raise the event
                        // several times.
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

                    // Called on every add, whichever event flags are set, even when all three are
                    // false.
                    param.SetMonitoring(device, true);
                }
                else
                {
                    // Only the handlers flagged in this call are detached; handlers attached
                    // earlier with other flags stay attached.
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
            else
            {
                if (param == null)
                {
                    // Only a missing parameter is reported; a hidden one is skipped without a
                    // message.
                    Trace.TraceError("Parameter  " + paramName + " does not exist");
                }

                // Parameter is not visible - no need to monitor.
            }
        }
    }
}
