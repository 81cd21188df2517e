/*
 * Resolves a general or closed-loop unit code to the concrete unit for the device's current mode.
 * It then copies that concrete unit's text properties onto the general unit's entry in the
 * device's unit dictionary, so the general entry carries the concrete unit's strings. Method picks
 * the unit and ConvertUnit does the copy. The concrete code is returned, or Blank when nothing
 * applies or an exception occurs.
 */
using System;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.Database.ElevatorPlugins.Method
{
    /// <summary>
    /// Plug-In Number 000.008
    /// </summary>
    [DeviceMethodMetadataAttributes("UnitConversion")]
    public class UnitConversion : IDeviceMethodExtension
    {
        /// <summary>
        /// NLog logger shared by all instances, used for the failed-copy warning and for caught
        /// exceptions.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Converts the unit.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="targetIndex">The target.</param>
        /// <param name="sourceIndex">The source.</param>
        /// <returns></returns>
        private bool ConvertUnit(IDevice device, long targetIndex, long sourceIndex)
        {
            // True means both units were found, not that any property was copied.
            bool success = false;

            // unitConvert is the source looked up by sourceIndex and unitTarget the destination
            // looked up by targetIndex; Method passes the concrete unit as source and the general
            // code as target.
            Unit unitTarget, unitConvert;

            // get target and source unit
            if (((Device)device).UnitsDictionary.TryGetValue(sourceIndex, out unitConvert) &&
                ((Device)device).UnitsDictionary.TryGetValue(targetIndex, out unitTarget))
            {
                // loop over unit to convert
                foreach (FenveZa.Properties.IProperty iProperty in unitConvert.Properties)
                {
                    // Only string properties are copied; other property kinds on the source are
                    // skipped.
                    FenveZa.Properties.IStringProperty uTextProperty = iProperty as FenveZa.Properties.IStringProperty;

                    if (uTextProperty != null)
                    {
                        // Properties are matched by name, so a source string with no same-named
                        // string property on the target is ignored.
                        string propertyName = uTextProperty.Name;

                        // get target unit
                        FenveZa.Properties.IStringProperty textProperty = unitTarget.Property(propertyName) as FenveZa.Properties.IStringProperty;

                        // ensure destination exists
                        if (textProperty != null)
                        {
                            // The value is assigned directly, replacing whatever text the general
                            // unit held from an earlier call.
                            textProperty.Value = uTextProperty.Value;
                        }
                    }
                }

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Methods the specified arg1.
        /// </summary>
        /// <param name="arg1">The arg1.</param>
        /// <param name="arg2">The arg2.</param>
        /// <returns>The method response</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Blank is the fallback returned when arg1 isn't a long, when the code isn't one of
            // the seven handled codes, or when the mode is none of OpenLoop, RfcA and RfcS.
            long unit = GT8ElevatorUnits.Blank;

            try
            {
                // A boxed int fails this check, so callers must pass a long.
                if (arg1 is long)
                {
                    // desired unit
                    long value = (long)arg1;

                    // get the current mode
                    long mode = device.Mode.Value;

                    //////////////////////////////////////
                    // convert from GENERAL to the correct unit for this mode
                    ///////////////////////////////////////////
                    if (value == GT8ElevatorUnits.GeneralPositionUnit)
                    {
                        // Position resolves to Revolutions in every handled mode.
                        if (mode == GT8ElevatorMode.OpenLoop)
                        {
                            unit = GT8ElevatorUnits.Revolutions;
                        }
                        else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
                        {
                            unit = GT8ElevatorUnits.Revolutions;
                        }
                    }
                    else if (value == GT8ElevatorUnits.GeneralSpeedUnit)
                    {
                        // Example: GeneralSpeedUnit gives Hertz in OpenLoop and
                        // RevolutionsPerMinute in RfcA or RfcS.
                        if (mode == GT8ElevatorMode.OpenLoop)
                        {
                            unit = GT8ElevatorUnits.Hertz;
                        }
                        else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
                        {
                            unit = GT8ElevatorUnits.RevolutionsPerMinute;
                        }
                    }
                    else if (value == GT8ElevatorUnits.ClosedLoopSpeedUnit)
                    {
                        // Closed-loop codes map to the same rpm-based unit whatever the mode,
                        // OpenLoop included.
                        if (mode == GT8ElevatorMode.OpenLoop)
                        {
                            unit = GT8ElevatorUnits.RevolutionsPerMinute;
                        }
                        else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
                        {
                            unit = GT8ElevatorUnits.RevolutionsPerMinute;
                        }
                    }
                    else if (value == GT8ElevatorUnits.GeneralAccelerationUnit)
                    {
                        // OpenLoop uses per-100-hertz units and the RFC modes use per-1000-rpm
                        // units; the jerk branches below follow the same split.
                        if (mode == GT8ElevatorMode.OpenLoop)
                        {
                            unit = GT8ElevatorUnits.SecondsPer100Hertz;
                        }
                        else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
                        {
                            unit = GT8ElevatorUnits.SecondsPer1000Rpm;
                        }
                    }
                    else if (value == GT8ElevatorUnits.ClosedLoopAccelerationUnit)
                    {
                        if (mode == GT8ElevatorMode.OpenLoop)
                        {
                            unit = GT8ElevatorUnits.SecondsPer1000Rpm;
                        }
                        else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
                        {
                            unit = GT8ElevatorUnits.SecondsPer1000Rpm;
                        }
                    }
                    else if (value == GT8ElevatorUnits.GeneralJerkUnit)
                    {
                        if (mode == GT8ElevatorMode.OpenLoop)
                        {
                            unit = GT8ElevatorUnits.SecondsSquaredPer100Hertz;
                        }
                        else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
                        {
                            unit = GT8ElevatorUnits.SecondsSquaredPer1000Rpm;
                        }
                    }
                    else if (value == GT8ElevatorUnits.ClosedLoopJerkUnit)
                    {
                        if (mode == GT8ElevatorMode.OpenLoop)
                        {
                            unit = GT8ElevatorUnits.SecondsSquaredPer1000Rpm;
                        }
                        else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
                        {
                            unit = GT8ElevatorUnits.SecondsSquaredPer1000Rpm;
                        }
                    }

                    // convert the unit
                    if (unit != GT8ElevatorUnits.Blank && !ConvertUnit(device, value, unit))
                    {
                        // Reached only when a concrete unit was chosen but one of the two
                        // dictionary entries wasn't found. unit is still returned, so the caller
                        // gets the concrete code even though the general entry's text wasn't
                        // updated.
                        Log.Warn("UnitConversion.ConvertUnit failed: source {0}, target {1}", unit, value);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions caught here include those from ConvertUnit, such as the Device cast
                // when device is another IDevice implementation; the result is then forced to
                // Blank.
                Log.Error("UnitConversion.Method threw an exception: " + ex);
                unit = GT8ElevatorUnits.Blank;
            }

            return unit;
        }
    }
}
