/*
 * A one-way WPF value converter that shows a list of strings as a single text.
 */
namespace FenveZa.UICommon.WPFCustomControls.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Joins a list of strings into one comma-separated string.
    /// </summary>
    [ValueConversion(typeof(IEnumerable<string>), typeof(string))]
    public class StringListToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var list = value as IEnumerable<string>;
            // Anything that is not a string sequence, including null, gives an empty string; for
            // example, the list {"A", "B"} gives "A, B".
            return list == null ? string.Empty : string.Join(", ", list);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
