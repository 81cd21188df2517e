/*
 * Resolves a general or closed-loop unit slot to a concrete unit and copies that unit's text
 * properties into the slot. Method picks the concrete unit from the device mode and, in RfcS mode,
 * from IsLinear's reading of menu 1 and menu 3 parameters. ConvertUnit then copies string
 * properties between the two entries of the device's units dictionary. The concrete index is
 * returned, or Blank when no mapping applied or an exception occurred.
 */
namespace FenveZa.Database.LANTERIXPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Properties;
    using NLog;
    using System;

    [DatabaseClient.DeviceMethodMetadataAttributes("UnitConversion")]
    public class UnitConversion : DatabaseClient.IDeviceMethodExtension
    {
        /// <summary>
        /// True only when linear speed is selected in menu 1, sensorless mode is off in menu 3, and
        /// the feedback port chosen by MotorControlFbck has its linear-feedback flag set.
        /// </summary>
        private static bool IsLinear(IDevice device)
        {
            bool result = false;
            if (device.Menu(1).Parameter("LinearSpeedSelect").Value.AsBool)
            {
                IMenu menu = device.Menu(3);
                IMenuParameterAccessor parameters = menu;
                if (!parameters.Parameter("SensorlessModeActive").Value.AsBool)
                {
                    // Parity picks the port: an even value such as 2 reads P1LinearFeedback, and
                    // an odd value such as 3 reads P2LinearFeedback. A negative odd value gives
                    // remainder -1 in C#, so it also goes to P2.
                    if (parameters.Parameter("MotorControlFbck").Value.AsInt % 2 == 0)
                    {
                        if (parameters.Parameter("P1LinearFeedback").Value.AsBool)
                        {
                            result = true;
                        }
                    }
                    else if (parameters.Parameter("P2LinearFeedback").Value.AsBool)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Shared by all instances; records copy failures and exceptions from Method.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns false only when either index is missing from the device's units dictionary;
        /// otherwise it returns true, even if no property was copied.
        /// </summary>
        private bool ConvertUnit(IDevice device, long targetIndex, long sourceIndex)
        {
            bool result = false;
            Unit sourceUnit;
            Unit targetUnit;
            if ((device as Device).UnitsDictionary.TryGetValue(sourceIndex, out sourceUnit) && (device as Device).UnitsDictionary.TryGetValue(targetIndex, out targetUnit))
            {
                // Copies each string property by name. Non-string properties, and names the target
                // lacks or holds as a non-string property, are skipped, so the target keeps its
                // own values for those.
                foreach (IProperty property in sourceUnit.Properties)
                {
                    IStringProperty stringProperty = property as IStringProperty;
                    if (stringProperty != null)
                    {
                        string name = stringProperty.Name;
                        if ((targetUnit.Property(name) as IStringProperty) != null)
                        {
                            (targetUnit.Property(name) as IStringProperty).Value = stringProperty.Value;
                        }
                    }
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// arg1 must be a boxed long unit index; anything else returns Blank without touching
        /// units. Example: GeneralSpeedUnit in RfcS mode on a rotary setup resolves to
        /// RevolutionsPerMinute. That unit's strings are copied into GeneralSpeedUnit, and the
        /// RevolutionsPerMinute index is returned.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Stays Blank for unknown indices and for any mode other than RfcS. The conversion
            // below is then skipped.
            long sourceIndex = GT8LanterixUnits.Blank;
            try
            {
                if (arg1 is long)
                {
                    long index = (long)arg1;
                    // Read before the index is checked, so a failing mode lookup is caught below
                    // even for indices that would map to nothing.
                    long mode = device.Mode.Value;
                    // Position maps to Millimetres or Revolutions. Speed slots map to
                    // MillimetresPerSecond or RevolutionsPerMinute, acceleration slots to
                    // SecondsPer1000MillimetresPerSecond or SecondsPer1000Rpm, and jerk slots to
                    // the SecondsSquared forms. The general and closed-loop versions of a quantity
                    // resolve identically.
                    if (index == GT8LanterixUnits.GeneralPositionUnit)
                    {
                        if (mode == GT8LanterixMode.RfcS)
                        {
                            // IsLinear is read afresh on each call; any exception it raises ends
                            // in the catch below, and Blank is returned.
                            if (IsLinear(device))
                            {
                                sourceIndex = GT8LanterixUnits.Millimetres;
                            }
                            else
                            {
                                sourceIndex = GT8LanterixUnits.Revolutions;
                            }
                        }
                    }
                    else if (index == GT8LanterixUnits.GeneralSpeedUnit)
                    {
                        if (mode == GT8LanterixMode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                sourceIndex = GT8LanterixUnits.MillimetresPerSecond;
                            }
                            else
                            {
                                sourceIndex = GT8LanterixUnits.RevolutionsPerMinute;
                            }
                        }
                    }
                    else if (index == GT8LanterixUnits.ClosedLoopSpeedUnit)
                    {
                        if (mode == GT8LanterixMode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                sourceIndex = GT8LanterixUnits.MillimetresPerSecond;
                            }
                            else
                            {
                                sourceIndex = GT8LanterixUnits.RevolutionsPerMinute;
                            }
                        }
                    }
                    else if (index == GT8LanterixUnits.GeneralAccelerationUnit)
                    {
                        if (mode == GT8LanterixMode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                sourceIndex = GT8LanterixUnits.SecondsPer1000MillimetresPerSecond;
                            }
                            else
                            {
                                sourceIndex = GT8LanterixUnits.SecondsPer1000Rpm;
                            }
                        }
                    }
                    else if (index == GT8LanterixUnits.ClosedLoopAccelerationUnit)
                    {
                        if (mode == GT8LanterixMode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                sourceIndex = GT8LanterixUnits.SecondsPer1000MillimetresPerSecond;
                            }
                            else
                            {
                                sourceIndex = GT8LanterixUnits.SecondsPer1000Rpm;
                            }
                        }
                    }
                    else if (index == GT8LanterixUnits.GeneralJerkUnit)
                    {
                        if (mode == GT8LanterixMode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                sourceIndex = GT8LanterixUnits.SecondsSquaredPer1000MillimetresPerSecond;
                            }
                            else
                            {
                                sourceIndex = GT8LanterixUnits.SecondsSquaredPer1000Rpm;
                            }
                        }
                    }
                    else if ((index == GT8LanterixUnits.ClosedLoopJerkUnit) && (mode == GT8LanterixMode.RfcS))
                    {
                        if (IsLinear(device))
                        {
                            sourceIndex = GT8LanterixUnits.SecondsSquaredPer1000MillimetresPerSecond;
                        }
                        else
                        {
                            sourceIndex = GT8LanterixUnits.SecondsSquaredPer1000Rpm;
                        }
                    }
                    // Source and target are passed as (index, sourceIndex) to match ConvertUnit's
                    // (target, source) order. Swapping them would overwrite the concrete unit.
                    if (sourceIndex != GT8LanterixUnits.Blank && !this.ConvertUnit(device, index, sourceIndex))
                    {
                        // A failed copy is only logged. The resolved index is still returned, so
                        // the return value does not distinguish a failed copy from a successful
                        // one.
                        Log.Warn("UnitConversion.ConvertUnit failed: source " + sourceIndex.ToString() + ", target " + index.ToString());
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error("UnitConversion.Method threw an exception: " + ((exception == null) ? null : exception.ToString()));
                // Resets the result so callers see Blank after any exception, even if a source
                // index had already been chosen.
                sourceIndex = GT8LanterixUnits.Blank;
            }
            return sourceIndex;
        }
    }
}
