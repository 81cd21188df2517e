/*
 * Resolves a general unit index, such as a general speed or jerk unit, to the concrete unit that
 * fits the drive's current mode and linear setting, and copies that concrete unit's display
 * strings onto the general unit. Method is the entry point: arg1 is the general index and arg2 can
 * override the linear test. The PID unit is handled apart, taking its symbol and tooltip from the
 * CmdqPidUnitSelect parameter's mnemonic. Every other copy goes through the device's ConvertUnit
 * extension. The chosen concrete index is returned, or Blank when none applies or an exception is
 * caught.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Properties;
using NLog;
using System;

namespace FenveZa.DeviceSupport.GT8.Plugins.Pump.Method
{
    [DeviceMethodMetadataAttributes("UnitConversion", 0, new[] { 23 })]
    public class UnitConversion : IDeviceMethodExtension
    {
        // Logger for the class
        static readonly Logger Log = LogManager.GetCurrentClassLogger();

        // Writes the CmdqPidUnitSelect parameter's mnemonic caption and tooltip into the target
        // unit's UnitSymbol and UnitToolTip. Returns false and changes nothing when the device
        // lacks plugin support, the index is absent from UnitsDictionary, the parameter is
        // missing, or either property is not a string property.
        private bool ConvertUnit(IDevice device, long targetIndex)
        {
            bool ret = false;

            if (device is IDevicePluginSupport deviceSupport)
            {
                if (deviceSupport.UnitsDictionary.TryGetValue(targetIndex, out IUnit moveTarget))
                {
                    IParameter cmdqPidUnitSelect = device.Parameter("CmdqPidUnitSelect");

                    if (cmdqPidUnitSelect != null)
                    {
                        // Both properties must be string properties before either is written, so
                        // the symbol and tooltip are never updated one without the other.
                        if ((moveTarget.Property("UnitSymbol") is IStringProperty textStringProperty) &&
                            (moveTarget.Property("UnitToolTip") is IStringProperty tooltipStringProperty))
                        {
                            textStringProperty.Value = cmdqPidUnitSelect.MnemonicCaption;
                            tooltipStringProperty.Value = cmdqPidUnitSelect.MnemonicToolTip;
                            ret = true;
                        }
                    }
                }
            }
            return ret;
        }

        public object Method(IDevice device, object arg1, object arg2)
        {
            // Stays Blank unless one of the branches below picks a unit.
            long destinationUnit = GT8Units.Blank;
            // A bool in arg2 replaces the device check. Any other arg2, including null, falls back
            // to IsLinear. This check runs outside the try block, so an exception it throws
            // reaches the caller.
            bool isLinear = (arg2 is bool) ? ((bool)arg2) : device.IsLinear();

            try
            {
                // A boxed int or any other non-long arg1 matches no pattern here, and Blank is
                // returned.
                if (arg1 is long x)
                {
                    long drivemode = device.Mode.Value;

                    if (x == GT8Units.GeneralPidUnit)
                    {
                        // For the PID unit the result is the general index itself (108). It is
                        // returned even if the string copy fails and only a warning is logged.
                        destinationUnit = x;
                        // The CmdqPidUnitSelect will always provide the value associated with the GeneralPidUnit
                        if (!ConvertUnit(device, x))
                            Log.Warn("UnitConversion.ConvertUnit failed: source parameter CmdqPidUnitSelect, target " + x.ToString());
                    }
                    else
                    {
                        if (x == GT8Units.GeneralPositionUnit)
                        {
                            // Example: GeneralPositionUnit (8) gives Revolutions (5) in OpenLoop.
                            // In RfcA or RfcS it gives Millimetres (2) when linear and Revolutions
                            // (5) when not. Every branch below follows the same mode-then-linear
                            // pattern.
                            if (drivemode == GT8Mode.OpenLoop)
                                destinationUnit = GT8Units.Revolutions;
                            else if (drivemode == GT8Mode.RfcA || drivemode == GT8Mode.RfcS)
                            {
                                if (isLinear)
                                    destinationUnit = GT8Units.Millimetres;
                                else
                                    destinationUnit = GT8Units.Revolutions;
                            }
                        }
                        else if (x == GT8Units.GeneralSpeedUnit)
                        {
                            if (drivemode == GT8Mode.OpenLoop)
                                destinationUnit = GT8Units.Hertz;
                            else if (drivemode == GT8Mode.RfcA || drivemode == GT8Mode.RfcS)
                            {
                                if (isLinear)
                                    destinationUnit = GT8Units.MillimetresPerSecond;
                                else
                                    destinationUnit = GT8Units.RevolutionsPerMinute;
                            }
                        }
                        else if (x == GT8Units.ClosedLoopSpeedUnit)
                        {
                            // Unlike the general speed unit, which maps to Hertz, the closed-loop
                            // speed unit gives RevolutionsPerMinute in OpenLoop.
                            if (drivemode == GT8Mode.OpenLoop)
                                destinationUnit = GT8Units.RevolutionsPerMinute;
                            else if (drivemode == GT8Mode.RfcA || drivemode == GT8Mode.RfcS)
                            {
                                if (isLinear)
                                    destinationUnit = GT8Units.MillimetresPerSecond;
                                else
                                    destinationUnit = GT8Units.RevolutionsPerMinute;
                            }
                        }
                        else if (x == GT8Units.GeneralAccelerationUnit)
                        {
                            if (drivemode == GT8Mode.OpenLoop)
                                destinationUnit = GT8Units.SecondsPer100Hertz;
                            else if (drivemode == GT8Mode.RfcA || drivemode == GT8Mode.RfcS)
                            {
                                if (isLinear)
                                    destinationUnit = GT8Units.SecondsPer1000MillimetresPerSecond;
                                else
                                    destinationUnit = GT8Units.SecondsPer1000Rpm;
                            }
                        }
                        else if (x == GT8Units.ClosedLoopAccelerationUnit)
                        {
                            // In OpenLoop the closed-loop acceleration unit maps to
                            // SecondsPer1000Rpm, not to the SecondsPer100Hertz used for the
                            // general one.
                            if (drivemode == GT8Mode.OpenLoop)
                                destinationUnit = GT8Units.SecondsPer1000Rpm;
                            else if (drivemode == GT8Mode.RfcA || drivemode == GT8Mode.RfcS)
                            {
                                if (isLinear)
                                    destinationUnit = GT8Units.SecondsPer1000MillimetresPerSecond;
                                else
                                    destinationUnit = GT8Units.SecondsPer1000Rpm;
                            }
                        }
                        else if (x == GT8Units.GeneralJerkUnit)
                        {
                            if (drivemode == GT8Mode.OpenLoop)
                                destinationUnit = GT8Units.SecondsSquaredPer100Hertz;
                            else if (drivemode == GT8Mode.RfcA || drivemode == GT8Mode.RfcS)
                            {
                                if (isLinear)
                                    destinationUnit = GT8Units.SecondsSquaredPer1000MillimetresPerSecond;
                                else
                                    destinationUnit = GT8Units.SecondsSquaredPer1000Rpm;
                            }
                        }
                        else if (x == GT8Units.ClosedLoopJerkUnit)
                        {
                            // In OpenLoop the closed-loop jerk unit maps to
                            // SecondsSquaredPer1000Rpm, not to the per-100-Hertz unit used for the
                            // general one.
                            if (drivemode == GT8Mode.OpenLoop)
                                destinationUnit = GT8Units.SecondsSquaredPer1000Rpm;
                            else if (drivemode == GT8Mode.RfcA || drivemode == GT8Mode.RfcS)
                            {
                                if (isLinear)
                                    destinationUnit = GT8Units.SecondsSquaredPer1000MillimetresPerSecond;
                                else
                                    destinationUnit = GT8Units.SecondsSquaredPer1000Rpm;
                            }
                        }
                        // x is the target and destinationUnit the source, so the concrete unit's
                        // strings land on x. An unrecognised x or a mode outside OpenLoop, RfcA
                        // and RfcS leaves destinationUnit Blank, and the copy is then skipped.
                        if (destinationUnit != GT8Units.Blank && !device.ConvertUnit(x, destinationUnit))
                            Log.Warn("UnitConversion.ConvertUnit failed: source " + destinationUnit.ToString() + ", target " + x.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to the log and is not rethrown.
                Log.Error("UnitConversion.Method threw an exception: " + ex?.ToString());
                // A unit chosen before the exception is discarded, so the caller sees Blank.
                destinationUnit = GT8Units.Blank;
            }
            return destinationUnit;
        }
    }
}
