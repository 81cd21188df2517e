/*
 * Converts a parameter value holding a time packed as the integer HHMMSS into either today's
 * DateTime at that time or an "hh:mm:ss" string, depending on the requested target type.
 * ConvertBack packs a DateTime's time of day back into that integer. Failures are logged and
 * replaced with midnight or PValue.Unknown.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.Virgo.Common.DriveControls.Converters
{
    [ValueConversion(typeof(PValue), typeof(DateTime))]
    public class ParameterValueToTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, 
                              object parameter, CultureInfo culture)
        {
            if (value is PValue pValue)
            {
                try
                {
                    var t = pValue.AsInt;
                    if (targetType == typeof(string))
                    {
                        // The custom numeric format pads to six digits and inserts literal colons,
                        // so 93005 becomes "09:30:05".
                        return t.ToString("00:00:00");
                    }
                    // Splits the packed digits, e.g. 143059 gives 14 hours, 30 minutes and 59
                    // seconds.
                    var h = t / 10000;
                    var m = t % 10000 / 100;
                    var s = t % 100;
                    var ts = new TimeSpan(h, m, s);
                    // Hours of 24 or more carry the result into a later day.
                    return DateTime.Today + ts;
                }
                catch (Exception ex)
                {
                    Logger.Error($"Failed to convert PValue {pValue} to time: {ex.Message}");
                }
            }
            // Reached for non-PValue input or after a logged failure.
            if (targetType == typeof(string))
            {
                return "00:00:00";
            }
            return DateTime.Today;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            if (value is DateTime dateTime)
            {
                try
                {
                    // The date part is dropped, so 14:30:59 on any day gives 143059.
                    var t = dateTime.Hour * 10000 + dateTime.Minute * 100 + dateTime.Second;
                    return new PValue(t);
                }
                catch (Exception ex)
                {
                    Logger.Error($"Failed to convert time {dateTime} to PValue: {ex.Message}");
                }
            }
            return PValue.Unknown;
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
