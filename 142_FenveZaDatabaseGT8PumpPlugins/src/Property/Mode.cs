/*
 * Implements the device's Mode property: reading returns null, and setting writes the new drive
 * mode to menu 11's UserDriveMode in a way that depends on the value provider. Setting first
 * detaches mode-dependent pollers through AddRemoveModeDependentParametersOnPoll. That method
 * keeps one list of parameter names per mode and passes each name to MonitorParameter with flags
 * choosing whether its Value changes raise the device's variable, unit or destination event. With
 * a comms provider, the write is followed by a change-mode defaults code in ParameterMm00 and a
 * device reset, whose result is returned. Most unit-event parameters are ones UnitConversion
 * reads.
 */
using System.Diagnostics;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Database.GT8PumpPlugins.Property
{
    [DevicePropertyMetadataAttributes("Mode")]
    public class Mode : IDevicePropertyExtension
    {
        #region IDevicePropertyExtension Members

        /// <summary>
        /// To be used by the extentions to determine their behaviour, when the property is being utilised.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> that implements the property.</param>
        /// <returns> null</returns>
        public object GetProperty(IDevice device)
        {
            // Mode is a constant property as of V1.23.00.
            // Inlcuded in GT8Pump.xml.
            return null;
        }

        /// <summary>
        /// To be used by the extentions to determine their behaviour, when the property is being utilised.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> that implements the property.</param>
        /// <param name="arg1">The new value of the property.</param>
        /// <param name="arg2">The old value of the property.</param>
        /// <param name="arg3">Scope of change: only this drive, all drives or all but destinations</param>
        /// <returns> If the extension is successful in changing the property then the return is true.</returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            // Stays false when arg1 or arg2 is not an IEnum, which also skips the poller removal.
            bool changedMode = false;

            if (arg1 is IEnum && arg2 is IEnum)
            {
                IEnum newMode = arg1 as IEnum;
                IEnum oldMode = arg2 as IEnum;
                // arg3 must be a boxed DefaultScope. Unboxing null or another type throws here,
                // before any poller is removed, and nothing in this method catches it.
                DefaultScope scope = (DefaultScope)arg3;

                // Remove mode-dependent pollers
                AddRemoveModeDependentParametersOnPoll(device as Device, false);

                // Set UserDriveMode and reset drive
                // to load drive defaults for new drive mode.
                // Don't use load defaults method, because drive velocity 
                // setting of Pr 11.44 will fail based on current drive mode.
                // Use ParameterMm00 object values instead of magic numbers
                if (device.ValueProvider is ICommsValueProvider)
                {
                    // If this write is not OK, no defaults code is written and no reset happens.
                    // False is returned even though the pollers are already detached.
                    if (ValueStatus.OK == device.Menu(11).Parameter("UserDriveMode").SetValue(newMode.Value))
                    {
                        long changeModeDefaults;
                        // The code depends on whether oldMode's value equals GT8PumpControl.LoadUs
                        // and on whether scope is Instance, which selects the ExceptOptions
                        // variants. For example, a value other than LoadUs with scope Instance
                        // gives ChangeModeLoadStandardExceptOptions.
                        if (oldMode.Value == GT8PumpControl.LoadUs)
                        {
                            if (scope == DefaultScope.Instance)
                            {
                                changeModeDefaults = GT8PumpControl.ChangeModeLoadUsExceptOptions;
                            }
                            else
                            {
                                changeModeDefaults = GT8PumpControl.ChangeModeLoadUs;
                            }
                        }
                        else
                        {
                            if (scope == DefaultScope.Instance)
                            {
                                changeModeDefaults = GT8PumpControl.ChangeModeLoadStandardExceptOptions;
                            }
                            else
                            {
                                changeModeDefaults = GT8PumpControl.ChangeModeLoadStandard;
                            }
                        }

                        // A reset happens only after the defaults code is accepted, and the return
                        // value is then whatever Reset reports.
                        if (PValue.IsValueStatusOk(device.Menu(11).Parameter("ParameterMm00").SetValue(changeModeDefaults)))
                        {
                            changedMode = device.Reset();
                        }
                    }
                }
                else if (device.ValueProvider is IFileValueProvider)
                {
                    // A file provider only stores the new mode: no defaults code, no reset, and
                    // the result is the write status.
                    changedMode = PValue.IsValueStatusOk(device.Menu(11).Parameter("UserDriveMode").SetValue(newMode.Value));
                }
                else
                {
                    // Reached for any other provider, including a null ValueProvider, since type
                    // tests fail on null. The write status is ignored and true is returned.
                    device.Menu(11).Parameter("UserDriveMode").SetValue(newMode.Value);
                    changedMode = true;
                }
            }

            return changedMode;
        }

        /// <summary>
        /// The list is chosen from device.Mode at call time. A removal must therefore see the same
        /// mode as the matching add, or that add's handlers stay attached. Modes other than
        /// OpenLoop, RfcA and RfcS match no list and change nothing.
        /// </summary>
        internal static void AddRemoveModeDependentParametersOnPoll(Device device, bool add)
        {
            IEnum mode = device.Mode;
            // OpenLoop registers 17 parameters. Twelve raise only the variable event, three output
            // selects raise only the destination event, and the two PID unit parameters raise only
            // the unit event.
            if (mode.Value == GT8PumpMode.OpenLoop)
            {
                // The flags after add are (variable, unit, destination); this line and the next
                // eleven raise the variable event only.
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

                // Misc destination-only pollers
                MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);

                // General Purpose-only units page pollers
                MonitorParameter(device, "CmdqPidUnitSelect", add, false, true, false);
                MonitorParameter(device, "CmdqPidUnitDecimalPlaces", add, false, true, false);
            }
            else if (mode.Value == GT8PumpMode.RfcA)
            {
                // RfcA and RfcS register the same 28 parameters with the same flags, so changing
                // the set for one mode means editing both blocks.
                MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "MinReferenceClamp", add, true, false, false);
                MonitorParameter(device, "NegReferenceClampEnable", add, true, false, false);
                MonitorParameter(device, "BipolarReferenceEnable", add, true, false, false);
                MonitorParameter(device, "RampRateUnits", add, true, false, false);

                // RFC only pollers
                MonitorParameter(device, "RfcFbckMode", add, true, false, false);
                MonitorParameter(device, "P1RotaryLinesPerRev", add, true, false, false);
                MonitorParameter(device, "P1DeviceType", add, true, false, false);
                MonitorParameter(device, "P1LinearLinePitch", add, true, false, false);
                MonitorParameter(device, "P1PolePitch", add, true, false, false);
                MonitorParameter(device, "P1ResolverPoles", add, true, false, false);

                // Misc source-only pollers
                MonitorParameter(device, "UserCurrentMaxScale", add, true, false, false);
                MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
                MonitorParameter(device, "SelectMotor2Parameters", add, true, false, false);
                MonitorParameter(device, "MaxRatedCurrent", add, true, false, false);
                MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                MonitorParameter(device, "M2MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "M2MinReferenceClamp", add, true, false, false);

                // Linear Feedback-only pollers
                MonitorParameter(device, "LinearSpeedSelect", add, false, true, false);
                // These, together with P1LinearFeedback below, are what UnitConversion.IsLinear
                // reads, so they raise the unit event. IsLinear runs only in RFC modes, and only
                // RFC modes register them.
                MonitorParameter(device, "SensorlessModeActive", add, false, true, false);
                MonitorParameter(device, "MotorControlFbck", add, false, true, false);
                MonitorParameter(device, "P2LinearFeedback", add, false, true, false);

                // General Purpose-only units page pollers
                MonitorParameter(device, "CmdqPidUnitSelect", add, false, true, false);
                MonitorParameter(device, "CmdqPidUnitDecimalPlaces", add, false, true, false);
                // This is the only parameter with two flags set; it raises both the variable and
                // the unit event.
                MonitorParameter(device, "P1LinearFeedback", add, true, true, false);

                // Misc destination-only pollers
                MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
            else if (mode.Value == GT8PumpMode.RfcS)
            {
                // Identical to the RfcA block.
                MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "MinReferenceClamp", add, true, false, false);
                MonitorParameter(device, "NegReferenceClampEnable", add, true, false, false);
                MonitorParameter(device, "BipolarReferenceEnable", add, true, false, false);
                MonitorParameter(device, "RampRateUnits", add, true, false, false);

                // RFC only pollers
                MonitorParameter(device, "RfcFbckMode", add, true, false, false);
                MonitorParameter(device, "P1RotaryLinesPerRev", add, true, false, false);
                MonitorParameter(device, "P1DeviceType", add, true, false, false);
                MonitorParameter(device, "P1LinearLinePitch", add, true, false, false);
                MonitorParameter(device, "P1PolePitch", add, true, false, false);
                MonitorParameter(device, "P1ResolverPoles", add, true, false, false);

                // Misc source-only pollers
                MonitorParameter(device, "UserCurrentMaxScale", add, true, false, false);
                MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
                MonitorParameter(device, "SelectMotor2Parameters", add, true, false, false);
                MonitorParameter(device, "MaxRatedCurrent", add, true, false, false);
                MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                MonitorParameter(device, "M2MaxReferenceClamp", add, true, false, false);
                MonitorParameter(device, "M2MinReferenceClamp", add, true, false, false);

                // Linear Feedback-only pollers
                MonitorParameter(device, "LinearSpeedSelect", add, false, true, false);
                MonitorParameter(device, "SensorlessModeActive", add, false, true, false);
                MonitorParameter(device, "MotorControlFbck", add, false, true, false);
                MonitorParameter(device, "P2LinearFeedback", add, false, true, false);

                // General Purpose-only units page pollers
                MonitorParameter(device, "CmdqPidUnitSelect", add, false, true, false);
                MonitorParameter(device, "CmdqPidUnitDecimalPlaces", add, false, true, false);
                MonitorParameter(device, "P1LinearFeedback", add, true, true, false);

                // Misc destination-only pollers
                MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
        }

        /// <summary>
        /// Acts only on an existing, visible parameter that has a Value property. A hidden
        /// parameter is skipped silently, and a missing one is only traced. Each true flag adds or
        /// removes the matching device handler, and monitoring is switched last.
        /// </summary>
        private static void MonitorParameter(Device device, string paramName, bool add, bool variableEvent, bool unitEvent, bool destinationEvent)
        {
            IParameter param = device.Parameter(paramName);

            // Visibility is checked on removal too, so a parameter hidden after its handlers were
            // added is skipped and keeps them.
            if (param != null && param.Visible)
            {
                if (add)
                {
                    IProperty valueProp = param.Property("Value");
                    if (valueProp != null)
                    {
                        if (variableEvent)
                        {
                            // Because += is used, adding the same parameter twice attaches the
                            // handler twice. Each -= detaches one copy, and removing a handler
                            // that is not attached does nothing.
                            valueProp.PropertyChanged += device.RaiseVariableEvent;
                        }
                        if (unitEvent)
                        {
                            valueProp.PropertyChanged += device.RaiseUnitEvent;
                        }
                        if (destinationEvent)
                        {
                            valueProp.PropertyChanged += device.RaiseDestinationEvent;
                        }
                        // Monitoring is switched on only after the handlers are attached. It is
                        // not switched on when the parameter has no Value property.
                        param.SetMonitoring(device, true);
                    }
                }
                else
                {
                    IProperty valueProp = param.Property("Value");
                    if (valueProp != null)
                    {
                        if (variableEvent)
                        {
                            valueProp.PropertyChanged -= device.RaiseVariableEvent;
                        }
                        if (unitEvent)
                        {
                            valueProp.PropertyChanged -= device.RaiseUnitEvent;
                        }
                        if (destinationEvent)
                        {
                            valueProp.PropertyChanged -= device.RaiseDestinationEvent;
                        }
                        // Removal detaches only the handlers whose flags are passed, so it needs
                        // the same flags as the add. Monitoring is turned off regardless of the
                        // flags.
                        param.SetMonitoring(device, false);
                    }
                }
            }
            else if (param == null)
            {
                // Report error only when parameter is NULL
                Trace.TraceError("Parameter  " + paramName + " does not exist");
            }
        }

        #endregion
    }
}
