/*
 * A one-way WPF converter that formats a parameter value in the slot-menu-parameter display
 * format.
 */
namespace FenveZa.UICommon.WPFUserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Parameters.Values;

    /// <summary>
    /// Converts a packed slot, menu and parameter value (ssmmppp) to "s.mm.ppp".
    /// </summary>
    [ValueConversion(typeof(PValue), typeof(string))]
    public class ParameterValueToSlotMenuParameterStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a PValue, including null, gives an empty string.
            return value is PValue ? ((PValue)value).ToString(ParameterDisplayFormat.SlotMenuParameter) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
