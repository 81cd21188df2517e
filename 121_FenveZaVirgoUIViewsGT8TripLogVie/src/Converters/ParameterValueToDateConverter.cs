using System;
using System.Globalization;
using System.Windows.Data;

using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.TripLogView.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.Converters
{
	/// <summary>
	/// A value converter to convert a parameter value to a date string.
	/// </summary>
	[ValueConversion(typeof(PValue), typeof(string))]
	public class ParameterValueToDateConverter : IValueConverter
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
            // Returns an empty string when the value is not a PValue or its status is bad, so
            // unread trips show blank.
            if (value is PValue)
            {
                PValue pValue = (PValue)value;
                if (pValue.StatusOk)
                {
                    int val = pValue.AsInt;

                    // The value is packed as decimal DDMMYY, so 150612 gives day 15, month 6 and
                    // year 2012.
                    int bcdDay = val / 10000;
                    int bcdMonth = (val % 10000) / 100;
                    int bcdYear = (val % 100) + 2000;

                    // If the date is before 2011 then the drive date is not set.  So
                    // display it in 'elapsed day number form'
                    if (bcdYear < 2011)
                    {
                        // Gives an approximate day count on a 360-day year with 30-day months; for
                        // example 050203 gives 3*360 + 2*30 + 5 = 1145.
                        return string.Format(SR.DayNumber, 
                            ((bcdYear - 2000) * 360) + (bcdMonth * 30) + bcdDay);
                    }

                    // The date is shown as year/month/day without zero padding, for example
                    // 2012/6/15.
                    return string.Format("{0}/{1}/{2}", bcdYear, bcdMonth, bcdDay);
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
