/*
 * Resolves a requested unit index into the unit actually used and copies string properties from
 * that unit onto the requested one. The general speed unit maps to Hertz in open-loop mode and to
 * revolutions per minute in RfcA mode; any other index maps to itself. The resolved index is
 * returned, or Blank when arg1 is not a long or an exception occurs.
 */
using System;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Properties;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Method
{
    /// <summary>
    /// This device method provides unit conversion
    /// </summary>
    [DeviceMethodMetadataAttributes("UnitConversion", 1)]
    public class UnitConversion : IDeviceMethodExtension
    {
        /// <summary>
        /// Olympian's Log
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Copies each string property of the unit at sourceIndex onto the same-named string
        /// property of the unit at targetIndex, skipping properties the target lacks or holds as
        /// non-strings. Returns true once both units are found in UnitsDictionary, even if nothing
        /// was copied, and false when the device lacks plugin support or either index is absent.
        /// </summary>
        private bool ConvertUnit(IDevice device, long targetIndex, long sourceIndex)
        {
            bool converted = false;
            var licencedDevice = device as IDevicePluginSupport;
            if (licencedDevice != null)
            {
                IUnit sourceUnit, targetUnit;

                if (licencedDevice.UnitsDictionary.TryGetValue(sourceIndex, out sourceUnit) && licencedDevice.UnitsDictionary.TryGetValue(targetIndex, out targetUnit))
                {
                    foreach (var property in sourceUnit.Properties)
                    {
                        var stringProperty = property as IStringProperty;
                        if (stringProperty != null)
                        {
                            string name = stringProperty.Name;
                            var targetProperty = targetUnit.Property(name) as IStringProperty;
                            if (targetProperty != null)
                            {
                                targetProperty.Value = stringProperty.Value;
                            }
                        }
                    }

                    converted = true;
                }
            }

            return converted;
        }

        public object Method(IDevice device, object arg1, object arg2)
        {
            // Blank is also what comes back for a non-long arg1.
            long result = OlympianUnits.Blank;
            // for error conditions it's better to ignore conversion as a whole
            try
            {
                if (arg1 is long)
                {
                    long desiredUnit = (long)arg1;
                    result = desiredUnit;
                    // Read before any branch, so a failure reading the mode lands in the catch and
                    // yields Blank.
                    long current = device.Mode.Value;

                    // Example: requesting GeneralSpeedUnit in OpenLoop gives source Hertz, so
                    // Hertz's strings are copied onto the general speed unit and Hertz is
                    // returned; in any other mode result stays equal to desiredUnit.
                    if (desiredUnit == OlympianUnits.GeneralSpeedUnit)
                    {
                        if (current == OlympianMode.OpenLoop)
                        {
                            result = OlympianUnits.Hertz;
                        }
                        else if (current == OlympianMode.RfcA)
                        {
                            result = OlympianUnits.RevolutionsPerMinute;
                        }
                    }

                    // Target is the requested unit and source the resolved one; when they are
                    // equal, properties are copied onto themselves. A failure only logs a warning,
                    // and the resolved index is still returned.
                    if (!ConvertUnit(device, desiredUnit, result))
                    {
                        Log.Warn("UnitConversion.ConvertUnit failed: source " + result + ", target " + desiredUnit);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("UnitConversion.Method threw an exception: " + ex.ToString());
                result = OlympianUnits.Blank;
            }
            return result;
        }
    }
}
