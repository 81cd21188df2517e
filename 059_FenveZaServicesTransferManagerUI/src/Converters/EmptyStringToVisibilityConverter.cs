/*
 * One-way WPF converter that maps a non-empty string to VisibilityIfNotEmpty and anything else to
 * VisibilityIfEmpty. Both are settable from XAML and default to Visible and Hidden, so empty text
 * keeps its layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FenveZa.Services.TransferManager.UI.Converters
{
    [ValueConversion(typeof(string), typeof(Visibility))]
    public class EmptyStringToVisibilityConverter : IValueConverter
    {
        public EmptyStringToVisibilityConverter()
        {
            VisibilityIfNotEmpty = Visibility.Visible;
            VisibilityIfEmpty = Visibility.Hidden;
        }
        
        public Visibility VisibilityIfEmpty { get; set; }

        public Visibility VisibilityIfNotEmpty { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and non-string values count as empty.
            return value is string && (string)value != string.Empty ? VisibilityIfNotEmpty : VisibilityIfEmpty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
