using System.ComponentModel;
using System.Diagnostics;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins
{
    /// <summary>
    /// The ParameterMonitor checks for updates to listed parmeters and raises events as necessary
    /// </summary>
    static class ParameterMonitor
    {
        /// <summary>
        /// Extracts the device from the reporting parameter, and checks the status is OK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        private static bool IsOKParameterStatus(object sender, PropertyChangedEventArgs e, out IDevicePluginSupport device)
        {
            // Cleared first so callers see null whenever this returns false, including for
            // property changes other than Value.
            device = null;
            // Only Value changes are forwarded; any other property change raised by the parameter
            // is ignored.
            if (e.PropertyName == "Value")
            {
                IParameter parameter = sender as IParameter;
                if (parameter != null)
                {
                    // A value whose status is not OK is dropped, so the device is never told about
                    // an unreadable value.
                    if (parameter.Value.StatusOk)
                    {
                        // The owning device must implement IDevicePluginSupport to be notified; a
                        // parameter under any other device makes this return false.
                        device = parameter?.ParentMenu?.ParentDevice as IDevicePluginSupport;
                    }
                }
            }
            return device != null;
        }

        /// <summary>
        /// Event signalled when a destination parameter has its value changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnDestinationValueChanged(object sender, PropertyChangedEventArgs e)
        {
            IDevicePluginSupport device; 
            if (IsOKParameterStatus(sender, e, out device))
            {
                // The sender is passed on unchanged, so the device receives the parameter that
                // changed.
                device.RaiseDestinationEvent(sender, e);
            }
        }

        /// <summary>
        /// Event signalled when a unit-dependent parameter has its value changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnUnitDependentValueChanged(object sender, PropertyChangedEventArgs e)
        {
            IDevicePluginSupport device;
            if (IsOKParameterStatus(sender, e, out device))
            {
                device.RaiseUnitEvent(sender, e);
            }
        }

        /// <summary>
        /// Event signalled when a variable max/min parameter has its value changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnVariableMinMaxDependentValueChanged(object sender, PropertyChangedEventArgs e)
        {
            IDevicePluginSupport device;
            if (IsOKParameterStatus(sender, e, out device))
            {
                device.RaiseVariableEvent(sender, e);
            }
        }

        /// <summary>
        /// Monitors the parameter.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="paramName">Name of the parameter.</param>
        /// <param name="add">if set to <c>true</c> [add].</param>
        /// <param name="variableEvent">if set to <c>true</c> [variable event].</param>
        /// <param name="unitEvent">if set to <c>true</c> [unit event].</param>
        /// <param name="destinationEvent">if set to <c>true</c> [destination event].</param>
        internal static void MonitorParameter(IDevice device, string paramName, bool add, bool variableEvent,
            bool unitEvent = false, bool destinationEvent = false)
        {

            IParameter listenParam = device.Parameter(paramName);
            // Hidden parameters are skipped silently; only a parameter that does not exist is
            // traced as an error.
            if (listenParam != null && listenParam.Visible)
            {
                if (add)
                {
                    if (variableEvent)
                    {
                        // Detaching before attaching keeps one subscription per handler, so
                        // repeated calls with add set do not raise the same event twice.
                        listenParam.PropertyChanged -= OnVariableMinMaxDependentValueChanged;
                        listenParam.PropertyChanged += OnVariableMinMaxDependentValueChanged;
                    }
                    if (unitEvent)
                    {
                        listenParam.PropertyChanged -= OnUnitDependentValueChanged;
                        listenParam.PropertyChanged += OnUnitDependentValueChanged;
                    }
                    if (destinationEvent)
                    {
                        listenParam.PropertyChanged -= OnDestinationValueChanged;
                        listenParam.PropertyChanged += OnDestinationValueChanged;
                    }
                    // Called on every add, even when no event flag is set.
                    listenParam.SetMonitoring(device, true);
                }
                else
                {
                    // Only handlers named by the flags are detached; any handler attached for
                    // another flag stays attached.
                    if (variableEvent)
                    {
                        listenParam.PropertyChanged -= OnVariableMinMaxDependentValueChanged;
                    }
                    if (unitEvent)
                    {
                        listenParam.PropertyChanged -= OnUnitDependentValueChanged;
                    }
                    if (destinationEvent)
                    {
                        listenParam.PropertyChanged -= OnDestinationValueChanged;
                    }
                    // Monitoring is switched off whatever flags are given.
                    listenParam.SetMonitoring(device, false);

                }
            }
            else if (listenParam == null)
            {
                Trace.TraceError("Parameter  " + paramName + " does not exist");
            }
        }
    }
}
