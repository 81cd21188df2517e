/*
 * Maps a parameter's one-based integer value to a zero-based index and back, e.g. value 3 becomes
 * index 2.
 */
using System;
using System.Windows.Data;
using FenveZa.Parameters.Values;

namespace FenveZa.MotorSetup.Converters
{
    internal class ParameterToIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var retVal = ((PValue) value).AsInt - 1;
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Adds back the one removed in Convert before casting to PValue.
            var retVal = (PValue) ((int) value + 1);
            return retVal;
        }
    }
}
