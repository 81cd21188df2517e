/*
 * Maps a boolean to a uniform corner radius for one-way WPF bindings, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Converters
{
    public class BoolToCornerRadiusConverter : IValueConverter
    {
        public bool Invert { get; set; }
        public CornerRadius CornerRadius { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // XOR applies Invert, so a false value with Invert set also gives rounded corners. The
            // value must be a boxed bool.
            if ((bool) value ^ Invert)
            {
                // A parameter of "8" yields radius 8 on all corners. A missing or non-numeric
                // parameter falls through to 15 below.
                if (parameter is string valueString && double.TryParse(valueString, out var cornerValue))
                {
                    return new CornerRadius(cornerValue);
                }
                return new CornerRadius(15);
            }

            return new CornerRadius(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
