/*
 * Turns an EtherCATProfileModes value into display text. The DescriptionAttribute on the matching
 * enum field holds a resource key, and the string for that key is returned from SR.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    /// <summary>
    /// Converts profile modes from a string resource like "CYCLIC_SYNC_POSITION"
    /// to human readable text.
    /// </summary>
    public class EtherCATProfileModesResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                DescriptionAttribute da = null;
                if (value.GetType() == typeof(EtherCATProfileModes))
                {
                    da = (DescriptionAttribute)Attribute.GetCustomAttribute(
                    typeof(EtherCATProfileModes).GetField(Enum.GetName(typeof(EtherCATProfileModes), value)),
                    typeof(DescriptionAttribute));
                }
                // Values of any other type, and enum fields without a description, are returned
                // unchanged.
                if (da != null)
                {
                    return SR.ResourceManager.GetString(da.Description);
                }
            }

            return value;
        }

        /// <summary>
        /// Conversion back returns the value as given.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
