/*
 * Multi-binding converter that decides whether an entry for a control mode is shown, from the mode
 * name and the motor type's text; a null mode name throws and, like any failure, ends as
 * Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FenveZa.Mechanical;

namespace FenveZa.MotorSetup.Converters
{
    public class ModeToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var modeName = values[0].ToString();
                var motorTypeStr = values[1]?.ToString();
                // With no motor type known yet, every mode stays visible.
                if (string.IsNullOrEmpty(motorTypeStr))
                {
                    return Visibility.Visible;
                }
                var motorType = default(MechanicalDeviceType);
                // An unparsable type, or NotSet, PmLinear or Wound, falls through to Collapsed.
                if (
                    Enum.TryParse(motorTypeStr, out motorType) && 
                        !motorType.Equals(MechanicalDeviceType.NotSet) && 
                        !motorType.Equals(MechanicalDeviceType.PmLinear) && 
                        !motorType.Equals(MechanicalDeviceType.Wound))
                {
                    // RFC-S shows only for PmRotary, and every other mode only for the remaining
                    // types; e.g. RFC-S with PmRotary gives Visible, another mode with PmRotary
                    // gives Collapsed.
                    if ((modeName.Equals("RFC-S") && motorType.Equals(MechanicalDeviceType.PmRotary))
                        || (!modeName.Equals("RFC-S") && !motorType.Equals(MechanicalDeviceType.PmRotary)))
                    {
                        return Visibility.Visible;
                    }
                }  

            }
            catch (Exception) { /*Default: Collapsed */ }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
