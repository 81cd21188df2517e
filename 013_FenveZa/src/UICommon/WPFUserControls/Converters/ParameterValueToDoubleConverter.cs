using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Parameters.Values;

namespace FenveZa.UICommon.WPFUserControls.Converters
{
  /// <summary>
  /// Converts PValues to and from Doubles.
  /// </summary>
  [ValueConversion(typeof(PValue), typeof(double))]
  public class ParameterValueToDoubleConverter : IValueConverter
  {
    /// <summary>
    /// Converts a PValue to a Double.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="targetType">This parameter is ignored.</param>
    /// <param name="parameter">This parameter is ignored.</param>
    /// <param name="culture">This parameter is ignored.</param>
    /// <returns>The converted double value.</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The direct cast throws for null or any non-PValue value.
      return ((PValue) value).AsDouble;
    }

    /// <summary>
    /// Converts a Double to a PValue.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="targetType">This parameter is ignored.</param>
    /// <param name="parameter">This parameter is ignored.</param>
    /// <param name="culture">This parameter is ignored.</param>
    /// <returns>The converted PValue</returns>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Convert.ToDecimal accepts any IConvertible value, such as a string or an int, not only a
      // double, and throws for values outside the decimal range.
      return new PValue(System.Convert.ToDecimal(value));
    }
  }
}
