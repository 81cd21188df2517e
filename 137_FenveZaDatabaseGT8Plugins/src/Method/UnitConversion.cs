/*
 * Resolves a general or closed-loop unit index into a concrete unit for the drive's current mode,
 * then copies that unit's text into the general unit. Method picks the concrete index from the
 * mode, and in the RFC modes also from IsLinear, which reads the linear-speed and feedback
 * parameters of menus 1 and 3. ConvertUnit then copies matching string properties between the two
 * entries of the device's units dictionary. The returned object is the concrete index, or
 * GT8Units.Blank when no mapping applies or anything throws. In the RFC modes, Mode attaches
 * RaiseUnitEvent to exactly the five parameters IsLinear reads.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Database.GT8Plugins.Method
{
    /// <summary>
    /// Method extension for 'UnitConversion' device method - Method.
    /// </summary>
    [DeviceMethodMetadataAttributes(MethodNames.UnitConversion)]
    public class UnitConversion
        : IDeviceMethodExtension
    {
        /// <summary>
        /// Returns true only when LinearSpeedSelect in menu 1 is set and sensorless mode in menu 3
        /// is off; the feedback source then decides which linear-feedback flag counts. Every other
        /// combination gives false.
        /// </summary>
        private static bool IsLinear(IDevice device)
        {
            bool result = false;

            PValue linearSpeedSelect = device.Menu(1).Parameter("LinearSpeedSelect").Value;
            if (linearSpeedSelect.AsBool)
            {
                IMenu speedFeedbackMenu = device.Menu(3);
                PValue sensorlessModeActive = speedFeedbackMenu.Parameter("SensorlessModeActive").Value;
                if (!sensorlessModeActive.AsBool)
                {
                    PValue motorControlFbck = speedFeedbackMenu.Parameter("MotorControlFbck").Value;
                    // Even MotorControlFbck values check P1LinearFeedback and odd values check
                    // P2LinearFeedback. For example, 0 or 2 check P1, and 1 or 3 check P2.
                    if (motorControlFbck.AsInt % 2 == 0)
                    {
                        PValue p1LinearFeedback = speedFeedbackMenu.Parameter("P1LinearFeedback").Value;
                        if (p1LinearFeedback.AsBool)
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        PValue p2LinearFeedback = speedFeedbackMenu.Parameter("P2LinearFeedback").Value;
                        if (p2LinearFeedback.AsBool)
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Copies string property values from the unit at sourceIndex into the same-named string
        /// properties of the unit at targetIndex. It returns false only when either index is
        /// missing from the dictionary. Non-string properties, and names the target lacks, are
        /// skipped without affecting the result.
        /// </summary>
        private bool ConvertUnit(IDevice device, long targetIndex, long sourceIndex)
        {
            bool result = false;
            Unit sourceUnit;
            Unit targetUnit;
            // UnitsDictionary needs the concrete Device type. Any other IDevice makes this line
            // throw, which Method's catch turns into Blank.
            if ((device as Device).UnitsDictionary.TryGetValue(sourceIndex, out sourceUnit) && (device as Device).UnitsDictionary.TryGetValue(targetIndex, out targetUnit))
            {
                // The loop walks the source unit's properties, so target properties with no source
                // counterpart keep their old values.
                foreach (IProperty property in sourceUnit.Properties)
                {
                    // We're only interested in IStringProperties
                    IStringProperty stringProp = property as IStringProperty;
                    if (stringProp != null)
                    {
                        // Find the equivalent property in the target unit
                        string propertyName = stringProp.Name;
                        IStringProperty targetProp = targetUnit.Property(propertyName) as IStringProperty;
                        if (targetProp != null)
                        {
                            // Coerce the target unit to the value of the source unit - the extra logic for direction is already performed when
                            // creating the source unit.
                            targetProp.Value = stringProp.Value;
                        }
                    }
                }
                // True once both units were found, even if no property was copied.
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns the unit derived from the unit index sent.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Blank stays the answer for a non-long argument, for any index outside the seven
            // handled below, and for any mode other than OpenLoop, RfcA or RfcS.
            long destination = GT8Units.Blank;

            try
            {
                if (arg1 is long)
                {
                    long index = (long)arg1;
                    // The mode is read once per call. IsLinear is consulted only in the RFC modes,
                    // so OpenLoop results never depend on feedback settings.
                    long mode = device.Mode.Value;

                    if (index == GT8Units.GeneralPositionUnit)
                    {
                        // In OpenLoop the position unit is Revolutions, whatever the feedback
                        // settings are.
                        if (mode == GT8Mode.OpenLoop)
                        {
                            destination = GT8Units.Revolutions;
                        }
                        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                destination = GT8Units.Millimetres;
                            }
                            else
                            {
                                destination = GT8Units.Revolutions;
                            }
                        }
                    }
                    else if (index == GT8Units.GeneralSpeedUnit)
                    {
                        // Example: GeneralSpeedUnit gives Hertz in OpenLoop. In RfcA it gives
                        // MillimetresPerSecond when IsLinear is true, or RevolutionsPerMinute when
                        // it is false.
                        if (mode == GT8Mode.OpenLoop)
                        {
                            destination = GT8Units.Hertz;
                        }
                        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                destination = GT8Units.MillimetresPerSecond;
                            }
                            else
                            {
                                destination = GT8Units.RevolutionsPerMinute;
                            }
                        }
                    }
                    else if (index == GT8Units.ClosedLoopSpeedUnit)
                    {
                        // The closed-loop speed unit maps OpenLoop to RevolutionsPerMinute rather
                        // than Hertz. The acceleration and jerk pairs below split the same way,
                        // between per-100-Hertz and per-1000-rpm units.
                        if (mode == GT8Mode.OpenLoop)
                        {
                            destination = GT8Units.RevolutionsPerMinute;
                        }
                        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                destination = GT8Units.MillimetresPerSecond;
                            }
                            else
                            {
                                destination = GT8Units.RevolutionsPerMinute;
                            }
                        }
                    }
                    else if (index == GT8Units.GeneralAccelerationUnit)
                    {
                        // OpenLoop acceleration is per 100 Hertz; the RFC modes use per 1000 mm/s
                        // or per 1000 rpm, depending on IsLinear.
                        if (mode == GT8Mode.OpenLoop)
                        {
                            destination = GT8Units.SecondsPer100Hertz;
                        }
                        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                destination = GT8Units.SecondsPer1000MillimetresPerSecond;
                            }
                            else
                            {
                                destination = GT8Units.SecondsPer1000Rpm;
                            }
                        }
                    }
                    else if (index == GT8Units.ClosedLoopAccelerationUnit)
                    {
                        if (mode == GT8Mode.OpenLoop)
                        {
                            destination = GT8Units.SecondsPer1000Rpm;
                        }
                        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                destination = GT8Units.SecondsPer1000MillimetresPerSecond;
                            }
                            else
                            {
                                destination = GT8Units.SecondsPer1000Rpm;
                            }
                        }
                    }
                    else if (index == GT8Units.GeneralJerkUnit)
                    {
                        // Jerk follows the acceleration choices with squared seconds.
                        if (mode == GT8Mode.OpenLoop)
                        {
                            destination = GT8Units.SecondsSquaredPer100Hertz;
                        }
                        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                destination = GT8Units.SecondsSquaredPer1000MillimetresPerSecond;
                            }
                            else
                            {
                                destination = GT8Units.SecondsSquaredPer1000Rpm;
                            }
                        }
                    }
                    else if (index == GT8Units.ClosedLoopJerkUnit)
                    {
                        if (mode == GT8Mode.OpenLoop)
                        {
                            destination = GT8Units.SecondsSquaredPer1000Rpm;
                        }
                        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                destination = GT8Units.SecondsSquaredPer1000MillimetresPerSecond;
                            }
                            else
                            {
                                destination = GT8Units.SecondsSquaredPer1000Rpm;
                            }
                        }
                    }

                    // Copies the concrete unit's strings into the general unit (target index,
                    // source destination). Skipped when destination is Blank, and a failure is
                    // only logged.
                    if (destination != GT8Units.Blank && !ConvertUnit(device, index, destination))
                    {
                        Log.Warn("UnitConversion.ConvertUnit failed: source " + destination + ", target " + index);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception in the mapping, in IsLinear or in ConvertUnit is logged and
                // reported as Blank. A caller therefore cannot tell a failure apart from an
                // unmapped index.
                Log.Error("UnitConversion.Method threw an exception: " + e);
                destination = GT8Units.Blank;
            }

            // The mapped index is returned even when ConvertUnit could not find both units.
            return destination;
        }

        /// <summary>
        /// Logging instance for this class.
        /// </summary>
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
    }
}
