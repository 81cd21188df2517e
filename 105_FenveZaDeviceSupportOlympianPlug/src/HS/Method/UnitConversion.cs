/*
 * Resolves the unit for a unit index and, when a replacement is found, copies that unit's text
 * into the requested unit. Method resolves only the general speed unit in open-loop mode, to
 * Hertz. It then calls ConvertUnit, which overwrites the general speed unit's string properties in
 * the device's units dictionary with those of Hertz. It returns the resolved unit index, or Blank
 * when nothing applies or an exception occurs.
 */
using System;
using FenveZa.Devices;
using FenveZa.Properties;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.HS.Method
{
    /// <summary>
    /// Determines the unit corresponding with a UnitID
    /// </summary>
    [DeviceMethodMetadataAttributes(nameof(UnitConversion), DeviceVersion.Base, new int[] { 263 })]
    public class UnitConversion : IDeviceMethodExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        // targetIndex comes before sourceIndex; returns true once both units are found, even if no
        // property name matched.
        private bool ConvertUnit(IDevice device, long targetIndex, long sourceIndex)
        {
            bool ret = false;
            if (device is IDevicePluginSupport pluginDevice)
            {
                if (pluginDevice.UnitsDictionary.TryGetValue(sourceIndex, out IUnit sourceUnit) &&
                    pluginDevice.UnitsDictionary.TryGetValue(targetIndex, out IUnit targetUnit))
                {
                    foreach (IProperty property in sourceUnit.Properties)
                    {
                        if (property is IStringProperty stringProperty)
                        {
                            string propertyName = stringProperty.Name;

                            // Source string properties with no same-named string property on the
                            // target are skipped.
                            if ((targetUnit.Property(propertyName) as IStringProperty) is IStringProperty targetProperty)
                            {
                                targetProperty.Value = stringProperty.Value;
                            }
                        }
                    }
                    ret = true;
                }
            }
            return ret;
        }

        public object Method(IDevice device, object arg1, object arg2)
        {
            long ret = OlympianUnits.Blank;
            try
            {
                // arg1 must be a boxed long; an int or any other type returns Blank, and arg2 is
                // not read.
                if (arg1 is long unitIndex)
                {
                    long mode = device.Mode.Value;
                    if ((unitIndex == OlympianUnits.GeneralSpeedUnit) && (mode == OlympianMode.OpenLoop))
                    {
                        ret = OlympianUnits.Hertz;
                    }

                    // Runs only when a unit was resolved, so the target keeps its own strings
                    // while ret is still Blank.
                    if (ret != OlympianUnits.Blank)
                    {
                        bool response = ConvertUnit(device, unitIndex, ret);
                        // A failed copy only logs a warning; Hertz is still returned.
                        if (!response)
                        {
                            Log.Warn("UnitConversion.ConvertUnit failed: source " + ret.ToString() + ", target " + unitIndex.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("UnitConversion.Method threw an exception: " + ex);
                // Any exception, including one from reading device.Mode, returns Blank.
                ret = OlympianUnits.Blank;
            }
            return ret;
        }
    }
}
