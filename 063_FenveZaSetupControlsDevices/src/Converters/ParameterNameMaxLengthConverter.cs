/*
 * Shortens parameter names for display. Strings shorter than 22 characters are returned as they
 * are. Longer ones are cut to 20 characters, trailing spaces are stripped, and "..." is appended.
 * Other values pass through unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace FenveZa.Setup.Controls.Devices.Converters
{
    public class ParameterNameMaxLengthConverter : IValueConverter
    {
        private const int _characterLimit = 22;

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var text = value as string;

            if (text != null)
            {
                // A 21-character name is still returned whole; a 22-character name becomes 20
                // characters plus "...", 23 in all.
                if (text.Length < _characterLimit)
                    return text;

                var display = text.Substring(0, 20);
                while (display.Last() == ' ')
                {
                    display = display.Substring(0, display.Length - 1);

                    // The loop stops at one character so that Last() is never called on an empty
                    // string.
                    if (display.Length <= 1)
                        break;
                }

                return display + "...";
            }

            return value;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture) =>
            value;
    }
}
