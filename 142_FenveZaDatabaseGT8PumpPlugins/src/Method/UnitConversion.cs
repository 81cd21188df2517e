/*
 * Maps a general displayed-unit number to a concrete unit for the drive's mode and feedback, and
 * rewrites the general unit's text to match. Method reads device.Mode and handles the general
 * position unit and the general and closed-loop speed, acceleration and jerk units. In OpenLoop it
 * picks an open-loop unit; in RfcA or RfcS it picks a linear or rotary unit using IsLinear, which
 * walks menu 1 and menu 3 parameters. The three-argument ConvertUnit then copies the chosen unit's
 * string properties into the general unit's UnitsDictionary entry. The PID unit instead takes its
 * text from CmdqPidUnitSelect and resolves to itself; anything unmatched or failing yields Blank.
 */
using System;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using NLog;

namespace FenveZa.Database.GT8PumpPlugins.Method
{
    [DeviceMethodMetadataAttributes("UnitConversion")]
    public class UnitConversion : IDeviceMethodExtension
    {
        /// <summary>
        /// Failures in this class are only logged, never rethrown, so callers see them solely as a
        /// Blank or unchanged result.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Determine if open-loop or RFCA/RFCS linear
        /// </summary>
        /// <param name="device">The parent <see cref="IDevice"/> <see cref="IDevice"/> that implements the method.</param>
        /// <returns>True if Linear else False if Rotary</returns>
        private static bool IsLinear(IDevice device)
        {
            // Linear only when every step of the chain passes: LinearSpeedSelect is set,
            // sensorless mode is off, and the feedback source picked by MotorControlFbck is
            // flagged linear. Any false step leaves false, which callers turn into rotary units.
            bool linear = false;

            // Check if type of feedback selected
            PValue linearMax = device.Menu(1).Parameter("LinearSpeedSelect").Value;

            // Should only be reached if RFCA or RFCS linear max present, else open-loop or rotary
            if (linearMax.AsBool)
            {
                // Menu 3 is fetched once and reused for the three lookups below.
                IMenu three = device.Menu(3);
                // Should only be reached if RFCS not selected
                PValue sensorless = three.Parameter("SensorlessModeActive").Value;
                if (!sensorless.AsBool)
                {
                    // Check if P1 or P2 was selected as speed controller feedback
                    PValue motorControlFbck = three.Parameter("MotorControlFbck").Value;
                    // Parity picks the feedback source. Even values such as 0 or 2 select P1, and
                    // odd values such as 1 or 3 select P2. A negative odd value yields -1 under C#
                    // remainder, so it also goes to P2.
                    if (motorControlFbck.AsInt % 2 == 0)
                    {
                        // Should only be reached if P1 present and enabled as linear
                        PValue P1LinearFeedback = three.Parameter("P1LinearFeedback").Value;
                        if (P1LinearFeedback.AsBool)
                        {
                            linear = true;
                        }
                    }
                    else
                    {
                        // For example, MotorControlFbck = 1 with P2LinearFeedback on makes the
                        // device linear even if P1LinearFeedback is off.
                        PValue P2LinearFeedback = three.Parameter("P2LinearFeedback").Value;
                        if (P2LinearFeedback.AsBool)
                        {
                            linear = true;
                        }
                    }
                }
            }

            return linear;
        }

        /// <summary>
        /// Copies, by name, every string property of the unit at sourceIndex onto the same-named
        /// string property of the unit at targetIndex; note the (target, source) order. If either
        /// index is missing from UnitsDictionary, nothing is copied and the result is false.
        /// Non-string properties, and names absent from the target, are skipped, so true only means
        /// both units were found.
        /// </summary>
        private bool ConvertUnit(IDevice device, long targetIndex, long sourceIndex)
        {
            bool success = false;
            Unit targetUnit;
            Unit sourceUnit;

            // The device must be a Device. Otherwise the as-cast yields null, the dereference
            // throws, and Method's catch returns Blank. The target is looked up only after the
            // source is found.
            if ((device as Device).UnitsDictionary.TryGetValue(sourceIndex, out sourceUnit)
                && (device as Device).UnitsDictionary.TryGetValue(targetIndex, out targetUnit))
            {
                // Copy string properties from source (Pr 06.090) to target, which also automatically updates Pr 00.005
                // Vector and Matrix properties are not implemented by Unit; nor are limits implemented by string
                foreach (IProperty sourceProperty in sourceUnit.Properties)
                {
                    IStringProperty source = sourceProperty as IStringProperty;

                    if (null != source)
                    {
                        // A name that exists only on the source is ignored; it is never added to
                        // the target.
                        string key = source.Name;
                        IStringProperty target = targetUnit.Property(key) as IStringProperty;

                        if (null != target)
                        {
                            target.Value = source.Value;
                        }
                    }
                }
                // Set after the loop however many properties matched, including none.
                success = true;
            }
            return success;
        }

        /// <summary>
        /// PID variant: the unit's text comes from the CmdqPidUnitSelect parameter's mnemonic
        /// caption and tooltip rather than from another unit. It succeeds only when the unit
        /// exists, the parameter is found and the unit has both UnitSymbol and UnitToolTip as
        /// string properties.
        /// </summary>
        private bool ConvertUnit(IDevice device, long targetIndex)
        {
            bool success = false;
            Unit targetUnit;

            if ((device as Device).UnitsDictionary.TryGetValue(targetIndex, out targetUnit))
            {
                // Copy string properties from parameter only
                // Vector and Matrix properties are not implemented by Unit; nor are limits implemented by string
                IParameter source = device.Parameter("CmdqPidUnitSelect");
                if (source != null)
                {
                    IStringProperty targetSymbol = targetUnit.Property("UnitSymbol") as IStringProperty;
                    IStringProperty targetToolTip = targetUnit.Property("UnitToolTip") as IStringProperty;
                    // Requiring both keeps the symbol and tooltip from being updated one without
                    // the other.
                    if (targetSymbol != null && targetToolTip != null)
                    {
                        targetSymbol.Value = source.MnemonicCaption;
                        targetToolTip.Value = source.MnemonicToolTip;
                        success = true;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Takes the unit number as a boxed long in arg1; arg2 is not read. Returns the resolved
        /// concrete unit, GeneralPidUnit itself, or Blank. For example, GeneralSpeedUnit in RfcA,
        /// with LinearSpeedSelect on, sensorless off, MotorControlFbck 1 and P2LinearFeedback on,
        /// resolves to MillimetresPerSecond. Its strings are then copied into the GeneralSpeedUnit
        /// entry.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Return blank unit by default
            long targetUnit = GT8PumpUnits.Blank;
            // IsLinear's parameter reads and both ConvertUnit overloads run inside this try, so a
            // failure anywhere returns Blank instead of propagating.
            try
            {
                // Only a boxed long matches; an int or any other type skips all work and returns
                // Blank.
                if (arg1 is long)
                {
                    long sourceUnit = (long)arg1;

                    // Determine conversions by mode and units
                    long driveMode = device.Mode.Value;

                    // Algorithm iterates properties of source unit unless CmdqPidUnitSelect
                    if (sourceUnit == GT8PumpUnits.GeneralPidUnit)
                    {
                        // The PID unit maps to itself: its own entry is rewritten in place rather
                        // than pointed at another unit.
                        targetUnit = sourceUnit;

                        // A failed update is only logged; GeneralPidUnit is still returned.
                        if (!ConvertUnit(device, sourceUnit))
                        {
                            Log.Warn("UnitConversion.ConvertUnit failed: source parameter CmdqPidUnitSelect, target " + sourceUnit);
                        }
                    }
                    else
                    {
                        // Use general purpose units for generic "Displayed Units"
                        if (sourceUnit == GT8PumpUnits.GeneralPositionUnit)
                        {
                            // For every general unit, a mode other than OpenLoop, RfcA or RfcS
                            // matches no branch, so targetUnit stays Blank and no copy is made.
                            if (driveMode == GT8PumpMode.OpenLoop)
                            {
                                // Open-loop has no linear case, so position is always reported in
                                // revolutions.
                                targetUnit = GT8PumpUnits.Revolutions;
                            }
                            else if (driveMode == GT8PumpMode.RfcA || driveMode == GT8PumpMode.RfcS)
                            {
                                // Determine if RFC position reports Rev or Linear
                                if (IsLinear(device))
                                {
                                    targetUnit = GT8PumpUnits.Millimetres;
                                }
                                else
                                {
                                    targetUnit = GT8PumpUnits.Revolutions;
                                }
                            }
                        }
                        else if (sourceUnit == GT8PumpUnits.GeneralSpeedUnit)
                        {
                            if (driveMode == GT8PumpMode.OpenLoop)
                            {
                                // General speed uses the open-loop frequency unit, whereas
                                // ClosedLoopSpeedUnit below keeps RPM even in open-loop.
                                targetUnit = GT8PumpUnits.Hertz;
                            }
                            else if (driveMode == GT8PumpMode.RfcA || driveMode == GT8PumpMode.RfcS)
                            {
                                // Determine if RFC speed reports Rev or Linear
                                if (IsLinear(device))
                                {
                                    targetUnit = GT8PumpUnits.MillimetresPerSecond;
                                }
                                else
                                {
                                    targetUnit = GT8PumpUnits.RevolutionsPerMinute;
                                }
                            }
                        }
                        else if (sourceUnit == GT8PumpUnits.ClosedLoopSpeedUnit)
                        {
                            if (driveMode == GT8PumpMode.OpenLoop)
                            {
                                // In open-loop this gives the same result as the RFC rotary case,
                                // so only linear feedback changes it.
                                targetUnit = GT8PumpUnits.RevolutionsPerMinute;
                            }
                            else if (driveMode == GT8PumpMode.RfcA || driveMode == GT8PumpMode.RfcS)
                            {
                                // Determine if RFC speed reports Rev or Linear
                                if (IsLinear(device))
                                {
                                    targetUnit = GT8PumpUnits.MillimetresPerSecond;
                                }
                                else
                                {
                                    targetUnit = GT8PumpUnits.RevolutionsPerMinute;
                                }
                            }
                        }
                        else if (sourceUnit == GT8PumpUnits.GeneralAccelerationUnit)
                        {
                            if (driveMode == GT8PumpMode.OpenLoop)
                            {
                                // Open-loop acceleration is expressed per 100 Hz; the closed-loop
                                // variant below uses per 1000 rpm instead.
                                targetUnit = GT8PumpUnits.SecondsPer100Hertz;
                            }
                            else if (driveMode == GT8PumpMode.RfcA || driveMode == GT8PumpMode.RfcS)
                            {
                                // Determine if RFC speed reports Rev or Linear
                                if (IsLinear(device))
                                {
                                    targetUnit = GT8PumpUnits.SecondsPer1000MillimetresPerSecond;
                                }
                                else
                                {
                                    targetUnit = GT8PumpUnits.SecondsPer1000Rpm;
                                }
                            }
                        }
                        else if (sourceUnit == GT8PumpUnits.ClosedLoopAccelerationUnit)
                        {
                            if (driveMode == GT8PumpMode.OpenLoop)
                            {
                                // Same unit as the RFC rotary result, so open-loop and RFC rotary
                                // resolve identically for this source.
                                targetUnit = GT8PumpUnits.SecondsPer1000Rpm;
                            }
                            else if (driveMode == GT8PumpMode.RfcA || driveMode == GT8PumpMode.RfcS)
                            {
                                // Determine if RFC speed reports Rev or Linear
                                if (IsLinear(device))
                                {
                                    targetUnit = GT8PumpUnits.SecondsPer1000MillimetresPerSecond;
                                }
                                else
                                {
                                    targetUnit = GT8PumpUnits.SecondsPer1000Rpm;
                                }
                            }
                        }
                        else if (sourceUnit == GT8PumpUnits.GeneralJerkUnit)
                        {
                            if (driveMode == GT8PumpMode.OpenLoop)
                            {
                                // Jerk mirrors acceleration with squared seconds: per 100 Hz in
                                // open-loop, and per 1000 rpm or per 1000 mm/s in RFC.
                                targetUnit = GT8PumpUnits.SecondsSquaredPer100Hertz;
                            }
                            else if (driveMode == GT8PumpMode.RfcA || driveMode == GT8PumpMode.RfcS)
                            {
                                // Determine if RFC speed reports Rev or Linear
                                if (IsLinear(device))
                                {
                                    targetUnit = GT8PumpUnits.SecondsSquaredPer1000MillimetresPerSecond;
                                }
                                else
                                {
                                    targetUnit = GT8PumpUnits.SecondsSquaredPer1000Rpm;
                                }
                            }
                        }
                        else if (sourceUnit == GT8PumpUnits.ClosedLoopJerkUnit)
                        {
                            if (driveMode == GT8PumpMode.OpenLoop)
                            {
                                // Open-loop and RFC rotary both give SecondsSquaredPer1000Rpm for
                                // the closed-loop jerk unit.
                                targetUnit = GT8PumpUnits.SecondsSquaredPer1000Rpm;
                            }
                            else if (driveMode == GT8PumpMode.RfcA || driveMode == GT8PumpMode.RfcS)
                            {
                                // Determine if RFC speed reports Rev or Linear
                                if (IsLinear(device))
                                {
                                    targetUnit = GT8PumpUnits.SecondsSquaredPer1000MillimetresPerSecond;
                                }
                                else
                                {
                                    targetUnit = GT8PumpUnits.SecondsSquaredPer1000Rpm;
                                }
                            }
                        }

                        // The overload takes (target, source), so the general unit sourceUnit is
                        // the target and the concrete unit just chosen is the source. The general
                        // entry thus takes on the concrete unit's strings. For example,
                        // GeneralPositionUnit in OpenLoop copies from Revolutions. Blank is
                        // skipped, so unmatched inputs change nothing.
                        if (targetUnit != GT8PumpUnits.Blank && !ConvertUnit(device, sourceUnit, targetUnit))
                        {
                            // The labels follow the argument order, so the concrete unit is logged
                            // as the source. The concrete unit is still returned when the copy
                            // fails.
                            Log.Warn("UnitConversion.ConvertUnit failed: source " + targetUnit + ", target " + sourceUnit);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any properties already copied before the exception stay in place; only the
                // return value is reset.
                Log.Error("UnitConversion.Method threw an exception: " + ex);
                targetUnit = GT8PumpUnits.Blank;
            }
            return targetUnit;
        }
    }
}
