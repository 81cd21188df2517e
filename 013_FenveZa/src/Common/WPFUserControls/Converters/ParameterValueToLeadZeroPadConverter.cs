namespace FenveZa.Common.WPFUserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using FenveZa.Parameters.Values;

    /// <summary>
    /// Converts a parameter value (values[0]) to text padded with leading zeros to the digit count of
    /// the parameter's maximum (values[1]), so every value of the parameter has the same width.
    /// </summary>
    public class ParameterValueToLeadZeroPadConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2 || !(values[0] is PValue) || !(values[1] is PValue))
            {
                return string.Empty;
            }

            var value = (PValue)values[0];
            var maximum = (PValue)values[1];
            int digits = Math.Abs(maximum.AsLong).ToString(CultureInfo.InvariantCulture).Length;
            return value.AsLong.ToString("D" + digits, CultureInfo.InvariantCulture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
