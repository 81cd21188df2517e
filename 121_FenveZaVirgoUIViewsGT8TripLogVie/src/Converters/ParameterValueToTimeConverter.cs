using System;
using System.Globalization;
using System.Windows.Data;

using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.Converters
{
	/// <summary>
	/// A value converter to convert a parameter value to a time string.
	/// </summary>
	[ValueConversion(typeof(PValue), typeof(string))]
	public class ParameterValueToTimeConverter : IValueConverter
	{
		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            if (value is PValue)
            {
                PValue pValue = (PValue)value;
                if (pValue.StatusOk)
                {
                    int val = pValue.AsInt;

                    // The value is packed as decimal HHMMSS, so 93005 gives 09:30:05.
                    int bcdHours = val / 10000;
                    int bcdMinutes = (val % 10000) / 100;
                    int bcdSeconds = val % 100;

                    // Each part is padded to two digits.
                    return string.Format("{0:d2}:{1:d2}:{2:d2}", bcdHours, bcdMinutes, bcdSeconds);
                }
            }

            return string.Empty;
        }

		/// <summary>
		/// Converts back.
		/// </summary>
		/// <param name="value">The value produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
	}
}
