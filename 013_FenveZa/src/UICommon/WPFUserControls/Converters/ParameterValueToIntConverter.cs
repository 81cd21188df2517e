using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Parameters.Values;

namespace FenveZa.UICommon.WPFUserControls.Converters
{
  /// <summary>
  /// Converter that converts a parameter value to its Integer equivalent.
  /// (i.e. - 11.21 = 11)
  /// </summary>
  [ValueConversion(typeof(PValue), typeof(int))]
  public class ParameterValueToIntConverter : IValueConverter
  {
    /// <summary>
    /// Gets the integer value of the parameter value.
    /// </summary>
    /// <param name="value">The parameter value to convert.</param>
    /// <param name="targetType">This parameter is ignored.</param>
    /// <param name="parameter">This parameter is ignored.</param>
    /// <param name="culture">This parameter is ignored.</param>
    /// <returns>The converted int value.</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The fractional part is discarded; the class summary gives 11.21 becoming 11.
      return ((PValue) value).AsInt;
    }

    /// <summary>
    /// Converts an int value to the equivalent parameter value.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="targetType">This parameter is ignored.</param>
    /// <param name="parameter">This parameter is ignored.</param>
    /// <param name="culture">This parameter is ignored.</param>
    /// <returns>The converted PValue equivalent.</returns>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The unboxing cast accepts only a boxed int; a string from a TextBox or a long throws
      // InvalidCastException.
      return new PValue((int) value);
    }
  }
}
