/*
 * A one-way WPF binding converter that takes a dashboard width and gives the homepage width by
 * subtracting a fixed tab header width.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FenveZa.Virgo.Common.DriveControls.Converters
{
    [ValueConversion(typeof(double), typeof(double))]
    public class DashboardWidthToHomepageWidthConverter : IValueConverter
    {
        private const double TabHeaderWidth = 100d;
        private const double DefaultResult = 300d;

        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            var result = DefaultResult;

            try
            {
                // This unboxing cast throws for anything but a boxed double, such as an int or
                // null, and the catch then leaves the 300 default.
                var width = (double)value;
                // For example, 450 gives 350, while 80 or 100 gives 300 rather than a zero or
                // negative width.
                if (width > TabHeaderWidth)
                {
                    result = width - TabHeaderWidth;
                }
            }
            catch
            {
                // ignored
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
