using FenveZa.Devices;
using FenveZa.Properties;
using NLog;
using System;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("UnitConversion", 3)]
    public class UnitConversion : IDeviceMethodExtension
    {
        #region Private Members

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// Takes a source unit and copies the values of its string properties to the
        /// target unit's string properties of the same name.
        /// </summary>
        /// <param name="device">The device supporting the units.</param>
        /// <param name="targetIndex">The unit index where data is to be written.</param>
        /// <param name="sourceIndex">The unit index where data is to be read from.</param>
        /// <returns>
        /// True if both source and target units exist. False otherwise.
        /// </returns>
        private bool ConvertUnit(IDevice device, long targetIndex, long sourceIndex)
        {
            bool result = false;
            IDevicePluginSupport devPlugSupport = device as IDevicePluginSupport;
            IUnit sourceUnit, targetUnit;
            // The device must support plugins and both indices must be in UnitsDictionary;
            // otherwise nothing is written and false is returned.
            if (devPlugSupport != null && devPlugSupport.UnitsDictionary.TryGetValue(sourceIndex, out sourceUnit) && devPlugSupport.UnitsDictionary.TryGetValue(targetIndex, out targetUnit))
            {
                // Only string properties are copied, and only where the target has a string
                // property of the same name; others are skipped.
                foreach (IProperty property in sourceUnit.Properties)
                {
                    IStringProperty sourceProperty = property as IStringProperty;
                    if (sourceProperty != null)
                    {
                        string name = sourceProperty.Name;
                        IStringProperty targetProperty = targetUnit.Property(name) as IStringProperty;
                        if (targetProperty != null)
                        {
                            targetProperty.Value = sourceProperty.Value;
                        }
                    }
                }
                // True once both units are found, even if no property was copied.
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns arg1 as the target unit index only when it is a boxed long; a boxed int, null or
        /// any other type yields OlympianUnits.Blank.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            long targetIndex = OlympianUnits.Blank;
            try
            {
                if (arg1 is long)
                {
                    long value = (long)arg1;
                    targetIndex = value;
                }
            }
            catch (System.Exception ex)
            {
                Log.Error("UnitConversion.Method threw an exception: " + ex);
                targetIndex = OlympianUnits.Blank;
            }
            return targetIndex;
        }
    }
}
