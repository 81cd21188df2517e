/*
 * Maps a bound bool to the number 1 or 0, and maps 1 back to true.
 */
using System;
using System.Windows.Data;

namespace RENLEZA.Aoi.Converters
{
    public sealed class BooleanToNumericConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a bool, including null, becomes 0.
            return value is bool b && b ? 1 : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a decimal 1 or an int 1 gives true, so a double 1.0 or a string "1" gives
            // false.
            return (value is decimal d && d == 1) || (value is int i && i == 1);
        }
    }
}
