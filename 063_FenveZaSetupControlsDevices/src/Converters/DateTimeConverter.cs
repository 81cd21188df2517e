/*
 * Formats a DateTime for display, and returns a localized no-date text for any other input. Dates
 * before 2012 are shown as a day count from 1970-01-01 plus the time of day. Later dates use the
 * default ToString of the current culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Setup.Controls.Devices.Properties;

namespace FenveZa.Setup.Controls.Devices.Converters
{
    [ValueConversion(typeof(DateTime), typeof(string))]
    public class DateTimeConverter : IValueConverter
    {
        private readonly DateTime UnixEpoch = new DateTime(1970, 1, 1);

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            if (value is DateTime)
            {
                var date = (DateTime)value;
                var displayString = date.ToString();

                // Example: 1970-01-03 14:05:00 gives "Day 2: 14:05:00"; Days truncates, so partial
                // days are not counted.
                if (date.Year < 2012)
                {
                    var time = date.TimeOfDay.ToString();
                    var days = date.Subtract(UnixEpoch)
                                   .Days;
                    displayString = $"Day {days}: {time}";
                }

                return displayString;
            }

            return SR.NoDateTime;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // One-way only; binding back from the view throws.
            throw new NotImplementedException();
        }
    }
}
