/*
 * Changes the drive's mode through the UserDriveMode parameter of menu 11, and manages change
 * listeners on parameters whose use depends on the mode. SetProperty first detaches the listeners
 * for the current mode, then writes the target mode according to the value provider. Over comms it
 * also writes a change-mode load code and resets the drive. For a file it writes only the value,
 * and with no provider it writes without checking the status.
 * AddRemoveModeDependentParametersOnPoll, also called by ValueProviderInitialisation with add set,
 * picks a parameter list from the mode. It hands each name to MonitorParameter, which attaches or
 * detaches the device's event handlers and switches monitoring.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using System.ComponentModel;

namespace FenveZa.Database.GT8Plugins.Property
{
    /// <summary>
    /// Property extension for 'Mode' device property - GetProperty, SetProperty.
    /// </summary>
    [DevicePropertyMetadataAttributes(PropertyNames.Mode)]
    public class Mode
        : IDevicePropertyExtension
    {
        /// <summary>
        /// Returns the device 'Mode' property.
        /// </summary>
        public object GetProperty(IDevice device)
        {
            // Read the property from the device upon poll.
            return null;
        }

        /// <summary>
        /// Sets the device 'Mode' property.
        /// </summary>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            // Returns false when either of the first two arguments is not an IEnum, when a comms
            // or file write is rejected, or when the reset fails.
            bool result = false;

            // Set the property as appropriate for the parameter type.
            if (arg1 is IEnum && arg2 is IEnum)
            {
                IEnum targetMode = arg1 as IEnum;
                IEnum mode = arg2 as IEnum;
                // arg3 is unboxed to DefaultScope with no check or catch, so it must hold that
                // type whenever the first two arguments are enums.
                DefaultScope scope = (DefaultScope)arg3;

                // Remove monitoring in case the start mode is the same as the target mode.
                AddRemoveModeDependentParametersOnPoll(device as Device, false);

                // The listeners were detached using device.Mode as it read before any write in
                // this method. That must match the mode used when they were attached. This method
                // does not attach them again afterwards, whatever the outcome.
                switch (device.ValueProvider)
                {
                    // Cases are tested in order, and a null provider matches no type pattern, so
                    // it falls to default.
                    case ICommsValueProvider:

                        // Write the target value to the user mode parameter.
                        if (device.Menu(11).Parameter("UserDriveMode").SetValue(targetMode.Value) == ValueStatus.Ok)
                        {
                            long loadType;
                            if (mode.Value == GT8Control.LoadUs)
                            {
                                // Uses the same choice as the Default method, but with the
                                // ChangeMode codes; any mode value other than LoadUs selects the
                                // standard pair.
                                loadType = (scope == DefaultScope.ExceptOptions) ? GT8Control.ChangeModeLoadUsExceptOptions : GT8Control.ChangeModeLoadUs;
                            }
                            else
                            {
                                loadType = (scope == DefaultScope.ExceptOptions) ? GT8Control.ChangeModeLoadStandardExceptOptions : GT8Control.ChangeModeLoadStandard;
                            }

                            // The load code is written only if UserDriveMode was accepted, and the
                            // reset runs only if the load code was accepted. So a rejected write
                            // leaves the drive unreset and returns false.
                            if (PValue.IsValueStatusOk(device.Menu(11).Parameter("ParameterMm00").SetValue(loadType)))
                            {
                                // Reset the device.
                                result = device.Reset();
                            }
                        }
                        break;

                    // For a file provider the write status alone decides the result; no load code
                    // or reset is involved.
                    case IFileValueProvider:

                        // Write the mode value to the file.
                        result = PValue.IsValueStatusOk(device.Menu(11).Parameter("UserDriveMode").SetValue(targetMode.Value));
                        break;

                    default:

                        // No value provider, so just set the value.
                        device.Menu(11).Parameter("UserDriveMode").SetValue(targetMode.Value);
                        // The write status is ignored here, so this branch reports success
                        // whatever happened.
                        result = true;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Attaches handlers when add is true and detaches them when add is false, for the
        /// parameter list of device.Mode at the time of the call. Detaching under a different mode
        /// than the one used to attach leaves the earlier handlers on parameters outside the new
        /// list, so calls must be paired under the same mode. Modes other than OpenLoop, RfcA, RfcS
        /// and Regen touch no parameters.
        /// </summary>
        internal static void AddRemoveModeDependentParametersOnPoll(Device device, bool add)
        {
            IEnum mode = device.Mode;

            // The three flags after add select variable, unit and destination events, in that
            // order. The Dio output selects raise only destination events.
            if (mode.Value == GT8Mode.OpenLoop)
            {
                MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "MinReferenceClamp", add, true, false, false);
                MonitorParameter(device, "NegReferenceClampEnable", add, true, false, false);
                MonitorParameter(device, "BipolarReferenceEnable", add, true, false, false);
                MonitorParameter(device, "RampRateUnits", add, true, false, false);
                MonitorParameter(device, "UserCurrentMaxScale", add, true, false, false);
                MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
                MonitorParameter(device, "SelectMotor2Parameters", add, true, false, false);
                MonitorParameter(device, "MaxRatedCurrent", add, true, false, false);
                MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                MonitorParameter(device, "M2MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "M2MinReferenceClamp", add, true, false, false);
                MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
            else if (mode.Value == GT8Mode.RfcA)
            {
                MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "MinReferenceClamp", add, true, false, false);
                MonitorParameter(device, "NegReferenceClampEnable", add, true, false, false);
                MonitorParameter(device, "BipolarReferenceEnable", add, true, false, false);
                MonitorParameter(device, "RampRateUnits", add, true, false, false);
                MonitorParameter(device, "RfcFbckMode", add, true, false, false);
                MonitorParameter(device, "P1RotaryLinesPerRev", add, true, false, false);
                MonitorParameter(device, "P1DeviceType", add, true, false, false);
                MonitorParameter(device, "P1LinearLinePitch", add, true, false, false);
                MonitorParameter(device, "P1PolePitch", add, true, false, false);
                MonitorParameter(device, "P1ResolverPoles", add, true, false, false);
                MonitorParameter(device, "UserCurrentMaxScale", add, true, false, false);
                MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
                MonitorParameter(device, "SelectMotor2Parameters", add, true, false, false);
                MonitorParameter(device, "MaxRatedCurrent", add, true, false, false);
                MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                MonitorParameter(device, "M2MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "M2MinReferenceClamp", add, true, false, false);
                // These five parameters raising unit events are the ones UnitConversion.IsLinear
                // reads to choose linear or rotary units. P1LinearFeedback also raises a variable
                // event.
                MonitorParameter(device, "LinearSpeedSelect", add, false, true, false);
                MonitorParameter(device, "SensorlessModeActive", add, false, true, false);
                MonitorParameter(device, "MotorControlFbck", add, false, true, false);
                MonitorParameter(device, "P2LinearFeedback", add, false, true, false);
                MonitorParameter(device, "P1LinearFeedback", add, true, true, false);
                MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
            else if (mode.Value == GT8Mode.RfcS)
            {
                // RfcS monitors the same parameters with the same flags as RfcA.
                MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "MinReferenceClamp", add, true, false, false);
                MonitorParameter(device, "NegReferenceClampEnable", add, true, false, false);
                MonitorParameter(device, "BipolarReferenceEnable", add, true, false, false);
                MonitorParameter(device, "RampRateUnits", add, true, false, false);
                MonitorParameter(device, "RfcFbckMode", add, true, false, false);
                MonitorParameter(device, "P1RotaryLinesPerRev", add, true, false, false);
                MonitorParameter(device, "P1DeviceType", add, true, false, false);
                MonitorParameter(device, "P1LinearLinePitch", add, true, false, false);
                MonitorParameter(device, "P1PolePitch", add, true, false, false);
                MonitorParameter(device, "P1ResolverPoles", add, true, false, false);
                MonitorParameter(device, "UserCurrentMaxScale", add, true, false, false);
                MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
                MonitorParameter(device, "SelectMotor2Parameters", add, true, false, false);
                MonitorParameter(device, "MaxRatedCurrent", add, true, false, false);
                MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                MonitorParameter(device, "M2MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "M2MinReferenceClamp", add, true, false, false);
                MonitorParameter(device, "LinearSpeedSelect", add, false, true, false);
                MonitorParameter(device, "SensorlessModeActive", add, false, true, false);
                MonitorParameter(device, "MotorControlFbck", add, false, true, false);
                MonitorParameter(device, "P2LinearFeedback", add, false, true, false);
                MonitorParameter(device, "P1LinearFeedback", add, true, true, false);
                MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
            else if (mode.Value == GT8Mode.Regen)
            {
                // Regen monitors seven parameters and raises no unit events.
                MonitorParameter(device, "UserCurrentMaxScale", add, true, false, false);
                MonitorParameter(device, "SelectMotor2Parameters", add, true, false, false);
                MonitorParameter(device, "MaxRatedCurrent", add, true, false, false);
                MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
        }

        /// <summary>
        /// Hidden parameters are skipped silently, and absent ones are traced as errors. When the
        /// parameter has no Value property, nothing happens, and monitoring is not switched either.
        /// </summary>
        private static void MonitorParameter(Device device, string paramName, bool add, bool variableEvent, bool unitEvent, bool destinationEvent)
        {
            // only add listeners to parameters that exist
            IParameter parameter = device.Parameter(paramName);
            if (parameter != null && parameter.Visible)
            {
                if (add)
                {
                    IProperty value;
                    value = parameter.Property(PropertyNames.Value);
                    if (value != null)
                    {
                        if (variableEvent)
                        {
                            // Each set flag adds one handler. Calling add twice for the same
                            // parameter attaches it twice, and each remove call detaches one copy.
                            value.PropertyChanged += new PropertyChangedEventHandler(device.RaiseVariableEvent);
                        }
                        if (unitEvent)
                        {
                            value.PropertyChanged += new PropertyChangedEventHandler(device.RaiseUnitEvent);
                        }
                        if (destinationEvent)
                        {
                            value.PropertyChanged += new PropertyChangedEventHandler(device.RaiseDestinationEvent);
                        }
                        parameter.SetMonitoring(device, true);
                    }
                }
                else
                {
                    IProperty value;
                    value = parameter.Property(PropertyNames.Value);
                    if (value != null)
                    {
                        if (variableEvent)
                        {
                            // A new delegate built from the same device method compares equal to
                            // the one added earlier, so this removes that subscription.
                            value.PropertyChanged -= new PropertyChangedEventHandler(device.RaiseVariableEvent);
                        }
                        if (unitEvent)
                        {
                            value.PropertyChanged -= new PropertyChangedEventHandler(device.RaiseUnitEvent);
                        }
                        if (destinationEvent)
                        {
                            value.PropertyChanged -= new PropertyChangedEventHandler(device.RaiseDestinationEvent);
                        }
                        // Monitoring is switched off after the handlers are detached, the reverse
                        // of the add path.
                        parameter.SetMonitoring(device, false);
                    }
                }
            }
            else if (parameter == null)
            {
                System.Diagnostics.Trace.TraceError("Parameter  " + paramName + " does not exist");
            }
        }
    }
}
