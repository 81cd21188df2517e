/*
 * Implements the GT8 device-property extensions, each tagged with a metadata attribute and
 * offering GetProperty and SetProperty over loosely typed arguments. Mode and Model return null
 * from GetProperty and act only when set. Mode writes the user drive mode and, on a live
 * connection, a load code followed by a reset; Model copies a model choice and its matching
 * voltage rating into the device's list properties. NumberOfPowerModules and SerialNumber
 * translate between one number and an underlying parameter or a pair of list properties. The
 * static poll helper reads the device's current mode, so Mode calls it before writing the new
 * mode.
 */
using System;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Property
{
    /// <summary>
    /// Changes the drive mode. arg1 is the new mode, arg2 the model whose value chooses the US or
    /// standard load codes, and arg3 a boxed DefaultScope.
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
            bool result = false;

            if (arg1 is IEnum && arg2 is IEnum)
            {
                IEnum args1Enum = arg1 as IEnum;
                IEnum args2Enum = arg2 as IEnum;
                // The unboxing cast throws when arg3 is null or not a DefaultScope, before any
                // polling change or write happens.
                DefaultScope scope = (DefaultScope) arg3;

                // first remove any mode dependendant parameters from poll
                AddRemoveModeDependentParametersOnPoll(device, false);

                // The removal above happens for every provider, even if the writes below fail. It
                // reads device.Mode, so the set removed is whichever mode the device reports at
                // that moment, before the new mode is written.
                if (device.ValueProvider is ICommsValueProvider)
                {
                    // On a live connection the mode is written first. Only if that succeeds is the
                    // change-mode load code written and the device reset; any failed step returns
                    // false.
                    IParameter param = device.Menu(11).Parameter("UserDriveMode");
                    if (param.SetValue(args1Enum.Value) == ValueStatus.Ok)
                    {
                        long loadStandard;
                        // The same four-way choice as Default but with the ChangeMode codes. For
                        // example, a standard model with a scope other than AllMenus gives
                        // ChangeModeLoadStandard.
                        if (args2Enum.Value == GT8Control.LoadUs)
                        {
                            if (scope == DefaultScope.AllMenus)
                            {
                                loadStandard = GT8Control.ChangeModeLoadUsExceptOptions;
                            }
                            else
                            {
                                loadStandard = GT8Control.ChangeModeLoadUs;
                            }
                        }
                        else
                        {
                            if (scope == DefaultScope.AllMenus)
                            {
                                loadStandard = GT8Control.ChangeModeLoadStandardExceptOptions;
                            }
                            else
                            {
                                loadStandard = GT8Control.ChangeModeLoadStandard;
                            }
                        }
                        IParameter parameterMm00 = device.Menu(11).Parameter("ParameterMm00");
                        // The result becomes Reset's return value only after the load code is
                        // accepted; a rejected code leaves the device unreset.
                        if (PValue.IsValueStatusOk(parameterMm00.SetValue(loadStandard)))
                        {
                            result = device.Reset();
                        }
                    }
                }
                else if (device.ValueProvider is IFileValueProvider)
                {
                    // A file-backed device just stores the mode, with no load code or reset; the
                    // result mirrors the write status.
                    result = PValue.IsValueStatusOk(device.Menu(11).Parameter("UserDriveMode").SetValue(args1Enum.Value));
                }
                else
                {
                    // Any other provider, including a null one, writes the mode and reports
                    // success whatever the write status.
                    device.Menu(11).Parameter("UserDriveMode").SetValue(args1Enum.Value);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// With add true the parameters tied to the current mode are put on the monitor's poll, and
        /// with add false they are taken off. Modes other than the four handled leave polling
        /// unchanged.
        /// </summary>
        internal static void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            IEnum mode = device.Mode;

            // The open-loop set has no feedback or linear entries. The three digital I/O selects
            // use the same extra-flag pattern in every mode.
            if (mode.Value == GT8Mode.OpenLoop)
            {
                ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "MinReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "NegReferenceClampEnable", add);
                ParameterMonitor.MonitorParameter(device, "BipolarReferenceEnable", add);
                ParameterMonitor.MonitorParameter(device, "RampRateUnits", add);
                ParameterMonitor.MonitorParameter(device, "UserCurrentMaxScale", add);
                ParameterMonitor.MonitorParameter(device, "BackUpSupplyModeEnable", add);
                ParameterMonitor.MonitorParameter(device, "SelectMotor2Parameters", add);
                ParameterMonitor.MonitorParameter(device, "MaxRatedCurrent", add);
                ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add);
                ParameterMonitor.MonitorParameter(device, "M2MaxReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "M2MinReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "NumberOfPowerModulesDetected", add);

                ParameterMonitor.MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
            else if (mode.Value == GT8Mode.RfcA)
            {
                // The RfcA and RfcS branches register identical lists, and editing one does not
                // change the other.
                ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "MinReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "NegReferenceClampEnable", add);
                ParameterMonitor.MonitorParameter(device, "BipolarReferenceEnable", add);
                ParameterMonitor.MonitorParameter(device, "RampRateUnits", add);
                ParameterMonitor.MonitorParameter(device, "RfcFbckMode", add);
                ParameterMonitor.MonitorParameter(device, "P1RotaryLinesPerRev", add);
                ParameterMonitor.MonitorParameter(device, "P1DeviceType", add);
                ParameterMonitor.MonitorParameter(device, "P1LinearLinePitch", add);
                ParameterMonitor.MonitorParameter(device, "P1PolePitch", add);
                ParameterMonitor.MonitorParameter(device, "P1ResolverPoles", add);
                ParameterMonitor.MonitorParameter(device, "UserCurrentMaxScale", add);
                ParameterMonitor.MonitorParameter(device, "BackUpSupplyModeEnable", add);
                ParameterMonitor.MonitorParameter(device, "SelectMotor2Parameters", add);
                ParameterMonitor.MonitorParameter(device, "MaxRatedCurrent", add);
                ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add);
                ParameterMonitor.MonitorParameter(device, "M2MaxReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "M2MinReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "NumberOfPowerModulesDetected", add);

                // LinearSpeedSelect is monitored only when UnitEx.SupportsLinear returns true; its
                // out value is discarded.
                if (UnitEx.SupportsLinear(device, out _))
                {
                    ParameterMonitor.MonitorParameter(
                        device, "LinearSpeedSelect", add, false, true, false);
                }
                ParameterMonitor.MonitorParameter(device, "SensorlessModeActive", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "MotorControlFbck", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "P2LinearFeedback", add, false, true, false);
                // P1LinearFeedback is the only entry passed true for the first extra flag, here
                // and in the RfcS branch.
                ParameterMonitor.MonitorParameter(device, "P1LinearFeedback", add, true, true, false);

                ParameterMonitor.MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
            else if (mode.Value == GT8Mode.RfcS)
            {
                ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "MinReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "NegReferenceClampEnable", add);
                ParameterMonitor.MonitorParameter(device, "BipolarReferenceEnable", add);
                ParameterMonitor.MonitorParameter(device, "RampRateUnits", add);
                ParameterMonitor.MonitorParameter(device, "RfcFbckMode", add);
                ParameterMonitor.MonitorParameter(device, "P1RotaryLinesPerRev", add);
                ParameterMonitor.MonitorParameter(device, "P1DeviceType", add);
                ParameterMonitor.MonitorParameter(device, "P1LinearLinePitch", add);
                ParameterMonitor.MonitorParameter(device, "P1PolePitch", add);
                ParameterMonitor.MonitorParameter(device, "P1ResolverPoles", add);
                ParameterMonitor.MonitorParameter(device, "UserCurrentMaxScale", add);
                ParameterMonitor.MonitorParameter(device, "BackUpSupplyModeEnable", add);
                ParameterMonitor.MonitorParameter(device, "SelectMotor2Parameters", add);
                ParameterMonitor.MonitorParameter(device, "MaxRatedCurrent", add);
                ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add);
                ParameterMonitor.MonitorParameter(device, "M2MaxReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "M2MinReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "NumberOfPowerModulesDetected", add);

                if (UnitEx.SupportsLinear(device, out _))
                {
                    ParameterMonitor.MonitorParameter(
                        device, "LinearSpeedSelect", add, false, true, false);
                }
                ParameterMonitor.MonitorParameter(device, "SensorlessModeActive", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "MotorControlFbck", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "P2LinearFeedback", add, false, true, false);
                ParameterMonitor.MonitorParameter(device, "P1LinearFeedback", add, true, true, false);

                ParameterMonitor.MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
            else if (mode.Value == GT8Mode.Regen)
            {
                // Regen polls only current and power-module parameters plus the digital I/O
                // selects, with no reference clamps or feedback entries.
                ParameterMonitor.MonitorParameter(device, "UserCurrentMaxScale", add);
                ParameterMonitor.MonitorParameter(device, "SelectMotor2Parameters", add);
                ParameterMonitor.MonitorParameter(device, "MaxRatedCurrent", add);
                ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add);
                ParameterMonitor.MonitorParameter(device, "NumberOfPowerModulesDetected", add);

                ParameterMonitor.MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
                ParameterMonitor.MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
            }
        }
    }

    /// <summary>
    /// Applies a model choice and also selects the matching voltage; GetProperty always returns
    /// null.
    /// </summary>
    [DevicePropertyMetadataAttributes("Model")]
    public class Model : IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            return null;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool result = false;

            if (arg1 is IEnum)
            {
                IEnum model = arg1 as IEnum;
                // The device must implement IDevicePluginSupport, or the 'as' cast yields null and
                // the call throws. A model without a constant VoltageRating property leaves
                // voltage null, and the voltage step is skipped.
                IConstantValueProperty voltage = (device as IDevicePluginSupport).GetModel(model.Value).Property("VoltageRating") as IConstantValueProperty;
                IProperty voltageProperty = device.Property("Voltage");

                if (voltageProperty != null && voltage != null)
                {
                    // Voltage must be a list property. The first entry whose value equals the
                    // rating is selected; when none matches, the voltage stays as it was.
                    foreach (IEnum enumItem in ((IListProperty)voltageProperty).List)
                    {
                        if ((PValue)enumItem.Value == voltage.Value)
                        {
                            ((IListProperty)voltageProperty).Value = enumItem;
                            break;
                        }
                    }
                }

                // The model is written after the voltage, and only if the device exposes a Model
                // property.
                IProperty modelProperty = device.Property("Model");

                if (modelProperty != null)
                {
                    ((IListProperty)modelProperty).Value = model;
                }

                // True is returned for any IEnum argument, even when neither property exists on
                // the device.
                result = true;
            }

            return result;
        }
    }

    /// <summary>
    /// Exposes the detected power-module count, never reporting fewer than one.
    /// </summary>
    [DevicePropertyMetadataAttributes("NumberOfPowerModules")]
    public class NumberOfPowerModules : IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            IParameter parameter = device.Parameter("NumberOfPowerModulesDetected");

            // A missing parameter, a bad status, or a value of 0 or 1 all give 1. For example, a
            // reading of 3 returns 3 and a reading of 0 returns 1.
            if (parameter != null && parameter.Value.StatusOk && parameter.Value.AsInt > 1)
            {
                return parameter.Value.AsInt;
            }

            return 1;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool result = false;

            // Only a boxed int is accepted. The result follows the write status, and a missing
            // parameter gives false.
            if (arg1 is int)
            {
                PValue npm = new PValue((int) arg1);
                IParameter parameter = device.Parameter("NumberOfPowerModulesDetected");

                if (parameter != null && PValue.IsValueStatusOk(parameter.SetValue(npm)))
                {
                    result = true;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Presents two list properties as one decimal serial number, split at the lowest nine digits.
    /// </summary>
    [DevicePropertyMetadataAttributes("SerialNumber")]
    public class SerialNumber : IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            // A missing property counts as 0 in the combined number.
            ulong serialNumberLs = 0;
            ulong serialNumberMs = 0;
            IProperty property = device.Property("SerialNumber1");
            if (property != null)
            {
                serialNumberLs = (ulong) ((IListProperty) property).Value.Value;  
            }
            property = device.Property("SerialNumber2");
            if (property != null)
            {
                serialNumberMs = (ulong)((IListProperty)property).Value.Value; 
            }

            // SerialNumber1 supplies the digits above the lowest nine and SerialNumber2 the lowest
            // nine, so 1234 and 567890123 give 1234567890123.
            return (serialNumberLs * 1000000000) + serialNumberMs;  
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool result = false;

            // Only a boxed ulong is accepted; any other type returns false with nothing stored.
            if (arg1 is ulong)
            {
                ulong serialNumber = (ulong) arg1;
                // Splitting reverses the getter: 1234567890123 stores 1234 in SerialNumber1 and
                // 567890123 in SerialNumber2, so a later get returns the same number.
                ulong serialNumberLs = serialNumber/1000000000;
                ulong serialNumberMs = serialNumber%1000000000;

                IProperty property = device.Property("SerialNumber1");
                if (property != null)
                {
                    ((IListProperty) property).Value = ConvertToIEnum((long) serialNumberLs);
                }
                property = device.Property("SerialNumber2");
                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum((long)serialNumberMs);
                }
                // Success is reported even if both properties are absent and nothing was stored.
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Wraps the number as an Enum value so it can be assigned to a list property's Value.
        /// </summary>
        static IEnum ConvertToIEnum(long value)
        {
            return new Parameters.Values.Enum(value, "");
        }
    }
}
