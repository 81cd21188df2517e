using System.ComponentModel;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Menus;

namespace FenveZa.Database.ElevatorPlugins.Property
{
    /// <summary>
    /// Plug-In Number 000.027
    /// </summary>
    [DevicePropertyMetadataAttributes("Mode")]
    public class Mode : IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            return null;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool success = false;
            
            if (arg1 is IEnum && arg2 is IEnum)
            {
                IEnum enumNewMode = arg1 as IEnum;
                IEnum enumOldMode = arg2 as IEnum;
                // arg3 is cast without a type check, so a caller must always pass a DefaultScope
                // or the cast throws.
                DefaultScope scope = (DefaultScope)arg3;

                // Listeners for the current mode are detached before the mode changes, because the
                // set of watched parameters depends on the mode. PropertyChanged attaches the set
                // for the new mode after the change.
                AddRemoveModeDependentParametersOnPoll(device as Device, false);

                if (device.ValueProvider is ICommsValueProvider)
                {
                    // Over comms, a new mode only takes effect after the mode-change command is
                    // written to ParameterMm00 and the drive is reset. A failed mode write skips
                    // both steps and returns false.
                    if (device.Menu(1).Parameter("UserDriveMode").SetValue((PValue)enumNewMode.Value) == ValueStatus.Ok)
                    {
                        long loadType;

                        // The defaults loaded with the mode change follow the old mode's value: US
                        // defaults if it was LoadUs, standard defaults otherwise.
                        if (enumOldMode.Value == GT8ElevatorControl.LoadUs)
                        {
                            if (scope == DefaultScope.ExceptOptions)
                                loadType = GT8ElevatorControl.ChangeModeLoadUsExceptOptions;
                            else
                                loadType = GT8ElevatorControl.ChangeModeLoadUs;
                        }
                        else
                        {
                            if (scope == DefaultScope.ExceptOptions)
                                loadType = GT8ElevatorControl.ChangeModeLoadStandardExceptOptions;
                            else
                                loadType = GT8ElevatorControl.ChangeModeLoadStandard;
                        }

                        if (PValue.IsValueStatusOk(device.Menu(1).Parameter("ParameterMm00").SetValue((PValue)loadType)))
                        {
                            success = device.Reset();
                        }
                    }
                }
                else if (device.ValueProvider is IFileValueProvider)
                {
                    // A file has no command parameter or reset, so only the mode value itself is
                    // written.
                    success = PValue.IsValueStatusOk(device.Menu(1).Parameter("UserDriveMode").SetValue((PValue)enumNewMode.Value));
                }
                else
                {
                    // The write status is ignored here, so this branch always reports success.
                    device.Menu(1).Parameter("UserDriveMode").SetValue((PValue)enumNewMode.Value);
                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Adds the remove mode dependent parameters on poll.
        /// These parameters are event driven from the user programmable fault stop
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="add">if set to <c>true</c> [add].</param>
        internal static void AddRemoveModeDependentParametersOnPoll(Device device, bool add)
        {
            // The watched set is chosen from the device's current mode, so add and remove must run
            // in the same mode to touch the same parameters. A mode other than these three watches
            // nothing.
            IEnum mode = device.Mode;

            if (mode.Value == GT8ElevatorMode.OpenLoop)
            {
                MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
                MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
            else if (mode.Value == GT8ElevatorMode.RfcA)
            {
                MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
                MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                MonitorParameter(device, "RfcFbckMode", add, true, false, false);
                MonitorParameter(device, "P1RotaryLinesPerRev", add, true, false, false);
                MonitorParameter(device, "P1DeviceType", add, true, false, false);
                MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
            else if (mode.Value == GT8ElevatorMode.RfcS)
            {
                MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
                MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                MonitorParameter(device, "RfcFbckMode", add, true, false, false);
                MonitorParameter(device, "P1RotaryLinesPerRev", add, true, false, false);
                MonitorParameter(device, "P1DeviceType", add, true, false, false);
                MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
        }

        /// <summary>
        /// Monitors the parameter.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="add">if set to <c>true</c> [add].</param>
        /// <param name="variableEvent">if set to <c>true</c> [variable event].</param>
        /// <param name="unitEvent">if set to <c>true</c> [unit event].</param>
        /// <param name="destinationEvent">if set to <c>true</c> [destination event].</param>
        private static void MonitorParameter(Device device, string paramName, bool add, bool variableEvent, bool unitEvent, bool destinationEvent)
        {
            IParameter parameter = device.Parameter(paramName);

            // Hidden parameters are neither attached nor detached. Only a missing parameter is
            // traced.
            if (parameter != null && parameter.Visible)
            {
                if (add)
                {
                    // get value property
                    IProperty property = parameter.Property("Value");

                    if (property != null)
                    {
                        // VARIABLE event - if the file contains any of these parameters then a variable event is generated
                        if (variableEvent)
                        {
                            // Each add subscribes again, so repeated adds without a matching
                            // remove make the event fire more than once per change.
                            property.PropertyChanged += new PropertyChangedEventHandler(device.RaiseVariableEvent);
                        }

                        // UNIT event - if the file contains any of these parameters then a unit event is generated
                        if (unitEvent)
                        {
                            property.PropertyChanged += new PropertyChangedEventHandler(device.RaiseUnitEvent);
                        }

                        // DESTINATION event - if the file contains any of these parameters then a destination event is generated
                        if (destinationEvent)
                        {
                            property.PropertyChanged += new PropertyChangedEventHandler(device.RaiseDestinationEvent);
                        }

                        // start monitoring to register for events
                        parameter.SetMonitoring(device, true);
                    }
                }
                else
                {
                    // unregister
                    IProperty property = parameter.Property("Value");

                    if (property != null)
                    {
                        // VARIABLE event - if the file contains any of these parameters then a variable event is generated
                        if (variableEvent)
                        {
                            // A delegate built fresh from the same instance method compares equal,
                            // so this removes a handler that was added earlier.
                            property.PropertyChanged -= new PropertyChangedEventHandler(device.RaiseVariableEvent);
                        }

                        // UNIT event - if the file contains any of these parameters then a unit event is generated
                        if (unitEvent)
                        {
                            property.PropertyChanged -= new PropertyChangedEventHandler(device.RaiseUnitEvent);
                        }

                        // DESTINATION event - if the file contains any of these parameters then a destination event is generated
                        if (destinationEvent)
                        {
                            property.PropertyChanged -= new PropertyChangedEventHandler(device.RaiseDestinationEvent);
                        }

                        // stop monitoring
                        parameter.SetMonitoring(device, false);
                    }
                }
            }
            else if (parameter == null)
            {
                // error trace
                System.Diagnostics.Trace.TraceError("Parameter  " + paramName + " does not exist");
            }
        }
    }
}
