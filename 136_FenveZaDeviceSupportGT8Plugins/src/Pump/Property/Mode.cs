/*
 * Changes the pump drive's mode and lists, per drive mode, which parameters are watched for limit,
 * unit and destination changes. SetProperty first removes the current mode's parameters from
 * monitoring, then writes the mode to UserDriveMode in menu 11. With a communications provider it
 * then writes a change-mode default-load code to ParameterMm00 and resets the device.
 * AddRemoveModeDependentParametersOnPoll is internal and static, and the pump's PropertyChanged
 * and ValueProviderInitialisation handlers use it as well. SetProperty only removes monitoring and
 * never adds it back.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.GT8.Plugins.Pump.Property
{
    /// <summary>
    /// Property handler for Pump.Mode. 
    /// The property is used to set the drive mode.
    /// </summary>
    [DevicePropertyMetadataAttributes("Mode", 0, new[] { 23 })]
    public class Mode : IDevicePropertyExtension
    {
        // Reading the property through this handler always yields null. The handler only supports
        // setting.
        public object GetProperty(IDevice device)
        {
            return null;
        }

        // arg1 holds the mode value written to UserDriveMode, arg2 the default set, and arg3 a
        // DefaultScope. The result is true only when the steps required by the value provider
        // succeed.
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool ret = false;

            // If either of the first two arguments is not an IEnum, nothing is touched, monitoring
            // included, and false is returned.
            if ((arg1 is IEnum) && (arg2 is IEnum))
            {
                IEnum oldEnum = arg1 as IEnum, newEnum = arg2 as IEnum;
                // arg3 must be a boxed DefaultScope. The cast throws for null or any other type
                // before monitoring is changed.
                var ds = (DefaultScope)arg3;

                // The mode dependent parameters need to be removed from the poll whilst changing mode
                AddRemoveModeDependentParametersOnPoll(device, false);
                {
                    // Only a communications provider loads defaults and resets the drive. A file
                    // provider and any other provider just store the mode value.
                    if (device.ValueProvider is ICommsValueProvider)
                    {
                        // The default-load code is written only after the mode write reports an OK
                        // status. Otherwise ret stays false and no reset happens.
                        if (device.Menu(11).Parameter("UserDriveMode").SetValue(oldEnum.Value) == ValueStatus.eValueStatusOk)
                        {
                            long loadDefaults;

                            // Example: an arg2 value of 1244 with DefaultScope.Everything gives
                            // ChangeModeLoadUs (1254), and with any other scope gives
                            // ChangeModeLoadUsExceptOptions (1256). Any other arg2 value gives
                            // 1253 or 1255 in the same way.
                            if (newEnum.Value == GT8Control.LoadUs)
                            {
                                if (ds == DefaultScope.Everything)
                                    loadDefaults = GT8Control.ChangeModeLoadUs;
                                else
                                    loadDefaults = GT8Control.ChangeModeLoadUsExceptOptions;
                            }
                            else
                            {
                                if (ds == DefaultScope.Everything)
                                    loadDefaults = GT8Control.ChangeModeLoadStandard;
                                else
                                    loadDefaults = GT8Control.ChangeModeLoadStandardExceptOptions;
                            }
                            // The reset runs only after the load code is accepted, and its result
                            // becomes the return value.
                            if (PValue.IsValueStatusOk(device.Menu(11).Parameter("ParameterMm00").SetValue(loadDefaults)))
                                ret = device.Reset();
                        }
                    }
                    else if (device.ValueProvider is IFileValueProvider)
                    {
                        // For a file provider, success is just the status of the mode write.
                        ret = PValue.IsValueStatusOk(device.Menu(11).Parameter("UserDriveMode").SetValue(oldEnum.Value));
                    }
                    else
                    {
                        // For any other provider the write's status is ignored and success is
                        // always reported.
                        device.Menu(11).Parameter("UserDriveMode").SetValue(oldEnum.Value);
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Property utility used to add or remove parameters that are dependent on mode from the poll.
        /// </summary>
        internal static void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            // The mode is read at call time, so a caller that has just changed the mode gets the
            // new mode's list. A mode value other than OpenLoop, RfcA or RfcS matches no branch,
            // and nothing is added or removed.
            IEnum mode = device.Mode;

            if (mode.Value == GT8Mode.OpenLoop)
            {
                // In each call the three flags select the variable, unit and destination events,
                // in that order. The same flags are passed when adding and when removing, so
                // removal detaches exactly the handlers that adding attached.
                ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "MinReferenceClamp", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "NegReferenceClampEnable", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "BipolarReferenceEnable", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "RampRateUnits", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "UserCurrentMaxScale", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "SelectMotor2Parameters", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "MaxRatedCurrent", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "M2MaxReferenceClamp", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "M2MinReferenceClamp", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "NumberOfPowerModulesDetected", add, true, false, false);
                // The digital output selects raise destination events only.
                ParameterMonitor.MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
                // In OpenLoop the PID unit parameters are the only unit-event sources, since the
                // linear checks apply only to RFC modes.
                ParameterMonitor.MonitorParameter(device, "CmdqPidUnitSelect", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "CmdqPidUnitDecimalPlaces", add, false, true, false);
            }
            else if (mode.Value == GT8Mode.RfcA)
            {
                ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "MinReferenceClamp", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "NegReferenceClampEnable", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "BipolarReferenceEnable", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "RampRateUnits", add, true, false, false);
                // The RFC list adds the feedback and encoder parameters to the limit watch.
                ParameterMonitor.MonitorParameter(device, "RfcFbckMode", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "P1RotaryLinesPerRev", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "P1DeviceType", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "P1LinearLinePitch", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "P1PolePitch", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "P1ResolverPoles", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "UserCurrentMaxScale", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "SelectMotor2Parameters", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "MaxRatedCurrent", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "M2MaxReferenceClamp", add, true, false, false); 
                ParameterMonitor.MonitorParameter(device, "M2MinReferenceClamp", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "NumberOfPowerModulesDetected", add, true, false, false);
                // These selectors are the inputs IsLinear reads, so a change to any of them raises
                // a unit event that lets units be resolved again.
                ParameterMonitor.MonitorParameter(device, "LinearSpeedSelect", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "SensorlessModeActive", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "MotorControlFbck", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "P2LinearFeedback", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "CmdqPidUnitSelect", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "CmdqPidUnitDecimalPlaces", add, false, true, false);
                // P1LinearFeedback is the only parameter in these lists subscribed to both the
                // variable and the unit event.
                ParameterMonitor.MonitorParameter(device, "P1LinearFeedback", add, true, true, false);
                ParameterMonitor.MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
            else if (mode.Value == GT8Mode.RfcS)
            {
                // RfcS watches the same parameters with the same flags as RfcA.
                ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "MinReferenceClamp", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "NegReferenceClampEnable", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "BipolarReferenceEnable", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "RampRateUnits", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "RfcFbckMode", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "P1RotaryLinesPerRev", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "P1DeviceType", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "P1LinearLinePitch", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "P1PolePitch", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "P1ResolverPoles", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "UserCurrentMaxScale", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "SelectMotor2Parameters", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "MaxRatedCurrent", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "M2MaxReferenceClamp", add, true, false, false); 
                ParameterMonitor.MonitorParameter(device, "M2MinReferenceClamp", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "NumberOfPowerModulesDetected", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "LinearSpeedSelect", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "SensorlessModeActive", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "MotorControlFbck", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "P2LinearFeedback", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "CmdqPidUnitSelect", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "CmdqPidUnitDecimalPlaces", add, false, true, false);
                // The RfcS list keeps the same dual subscription for P1LinearFeedback as RfcA.
                ParameterMonitor.MonitorParameter(device, "P1LinearFeedback", add, true, true, false);
                ParameterMonitor.MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
        }
    }
}
