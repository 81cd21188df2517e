using FenveZa.Parameters;
using FenveZa.Properties;
using FenveZa.DatabaseClient;
using FenveZa.Database.HeliumPlugins;

namespace FenveZa.Database.HeliumPlugins.Property
{
    /// <summary>
    /// Generates the property Mode.
    /// </summary>
    [DevicePropertyMetadataAttributes("Mode")]
    public class Mode : IDevicePropertyExtension
    { 
        #region IDevicePropertyExtension Members

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public object GetProperty(FenveZa.Devices.IDevice device)
        {
            return null;
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="arg1">The arg1.</param>
        /// <param name="arg2">The arg2.</param>
        /// <param name="arg3">The arg3.</param>
        /// <returns></returns>
        public bool SetProperty(FenveZa.Devices.IDevice device, object arg1, object arg2, object arg3)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Manages polling in the specific device modes. For example, when in openloop, the RatedCurrent parameter is polled
        /// </summary>
        /// <param name="device">The device to add/remove polling for.</param>
        /// <param name="add">True to add and false to remove.</param>
        internal static void AddRemoveModeDependentParametersOnPoll(Device device, bool add)
        {
            // Only open-loop mode has mode-dependent polled parameters. In any other mode, the
            // call does nothing.
            if (device.Mode.Value == HeliumMode.OpenLoop)
            {
                // These are the parameters the Frequency and MotorCurrent limits read, so their
                // changes raise variable events.
                MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "RatedPowerFactor", add, true, false, false);
                MonitorParameter(device, "RatedCurrent", add, true, false, false);
            }
        }

        /// <summary>
        /// Change the monitoring status of a parameter.
        /// </summary>
        /// <param name="device">The device to apply the changes to.</param>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="add">True to enable monitoring.</param>
        /// <param name="variableEvent">True to monitor variable events.</param>
        /// <param name="unitEvent">True to monitor unit events.</param>
        /// <param name="destinationEvent">True to monitor destination events.</param>
        private static void MonitorParameter(Device device, string paramName, bool add, bool variableEvent, bool unitEvent, bool destinationEvent)
        {
            // Hidden parameters are never monitored. Only a missing parameter is logged.
            IParameter param = device.Parameter(paramName);
            if (param != null && param.Visible == true)
            {
                // A remove must use the same flags as its add so that the handlers are detached.
                if (add)
                {
                    IProperty property = param.Property("Value");
                    if (property != null)
                    {
                        if (variableEvent)
                            property.PropertyChanged += device.RaiseVariableEvent;
                        if (unitEvent)
                            property.PropertyChanged += device.RaiseUnitEvent;
                        if (destinationEvent)
                            property.PropertyChanged += device.RaiseDestinationEvent;
                        param.SetMonitoring(device, true);
                    }
                }
                else
                {
                    // A parameter without a Value property is neither hooked nor unhooked, and its
                    // monitoring is left unchanged.
                    IProperty property = param.Property("Value");
                    if (property != null)
                    {
                        if (variableEvent)
                            property.PropertyChanged -= device.RaiseVariableEvent;
                        if (unitEvent)
                            property.PropertyChanged -= device.RaiseUnitEvent;
                        if (destinationEvent)
                            property.PropertyChanged -= device.RaiseDestinationEvent;
                        param.SetMonitoring(device, false);
                    }
                }
            }
            else if (param == null)
            {
                System.Diagnostics.Trace.TraceError("Parameter  " + paramName + " does not exist");
            }
        }
    }  
}
