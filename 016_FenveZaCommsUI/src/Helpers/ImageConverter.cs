/*
 * One-way WPF converter that treats the bound value as a Uri and builds a BitmapImage from it. A
 * null value or any exception while building, such as a value that is not a Uri, gives an empty
 * BitmapImage instead of a binding error. ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace FenveZa.Comms.UI.Helpers
{
    [ValueConversion(typeof(System.Drawing.Image), typeof(System.Windows.Media.ImageSource))]
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return value != null ? new BitmapImage((Uri)value) : new BitmapImage();
            }
            catch (Exception)
            {
                return new BitmapImage();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
