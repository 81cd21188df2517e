/*
 * Subscribes or unsubscribes change handlers on named device parameters, so that a new parameter
 * value is forwarded to the owning device as a variable-limit, unit or destination event.
 * MonitorParameter looks the parameter up, attaches or detaches the chosen handlers and switches
 * the parameter's monitoring on or off for the device. Each handler goes through
 * IsOKParameterStatus, which forwards a change only for the Value property, with an OK status, on
 * a parameter whose parent device implements IDevicePluginSupport. The handlers are static and
 * shared by all devices, so the device that receives the event is found from the parameter's menu,
 * not from the subscription.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using System.ComponentModel;
using System.Diagnostics;

namespace FenveZa.DeviceSupport.GT8.Plugins
{
    internal static class ParameterMonitor
    {
        // Polling
        //=========
        private static bool IsOKParameterStatus(object sender, PropertyChangedEventArgs e, out IDevicePluginSupport device)
        {
            device = null;
            // Changes reported for any other property name return false and are not forwarded.
            if (e.PropertyName == "Value")
            {
                // A value whose status is not OK is dropped. Device also stays null when the menu
                // or device link is missing or the device does not implement IDevicePluginSupport.
                if (sender is IParameter parameter && parameter.Value.StatusOk)
                    device = parameter?.ParentMenu?.ParentDevice as IDevicePluginSupport;
            }
            return device != null;
        }

        private static void OnDestinationValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsOKParameterStatus(sender, e, out IDevicePluginSupport device))
                device.RaiseDestinationEvent(sender, e);
        }

        private static void OnUnitDependentValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsOKParameterStatus(sender, e, out IDevicePluginSupport device))
                device.RaiseUnitEvent(sender, e);
        }

        private static void OnVariableMinMaxDependentValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsOKParameterStatus(sender, e, out IDevicePluginSupport device))
                device.RaiseVariableEvent(sender, e);
        }

        // The form the mode plugins use for parameters that limits depend on: the variable event only.
        internal static void MonitorParameter(IDevice device, string paramName, bool add)
        {
            MonitorParameter(device, paramName, add, true, false, false);
        }

        internal static void MonitorParameter(IDevice device, string paramName, bool add, bool variableEvent, bool unitEvent, bool destinationEvent)
        {
            IParameter parameter = device.Parameter(paramName);

            // A parameter that exists but is not visible is skipped silently when adding and when
            // removing. Only a missing parameter is traced as an error.
            if (parameter != null && parameter.Visible)
            {
                if (add)
                {
                    if (variableEvent)
                    {
                        // Removing before adding keeps a single subscription when the same
                        // parameter is added twice, so one value change raises the event only
                        // once.
                        parameter.PropertyChanged -= OnVariableMinMaxDependentValueChanged;
                        parameter.PropertyChanged += OnVariableMinMaxDependentValueChanged;
                    }
                    if (unitEvent)
                    {
                        parameter.PropertyChanged -= OnUnitDependentValueChanged;
                        parameter.PropertyChanged += OnUnitDependentValueChanged;
                    }
                    if (destinationEvent)
                    {
                        parameter.PropertyChanged -= OnDestinationValueChanged;
                        parameter.PropertyChanged += OnDestinationValueChanged;
                    }
                    parameter.SetMonitoring(device, true);
                }
                else
                {
                    if (variableEvent)
                        parameter.PropertyChanged -= OnVariableMinMaxDependentValueChanged;
                    if (unitEvent)
                        parameter.PropertyChanged -= OnUnitDependentValueChanged;
                    if (destinationEvent)
                        parameter.PropertyChanged -= OnDestinationValueChanged;
                    parameter.SetMonitoring(device, false);
                }
            }
            else if (parameter is null)
                Trace.TraceError("Parameter  " + paramName + " does not exist");
        }
    }
}
