/*
 * One-way WPF converter that turns a DeployStatus into an enabled flag: true for every status
 * except InProgress, and false while a deploy runs.
 */
namespace FenveZa.Virgo.Drive.RTMoEBusCoupler.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using FenveZa.Virgo.Drive.RTMoEBusCoupler.UI;

    public class InvertInProgressToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DeployStatus)
            {
                var status = (DeployStatus)value;
                return status != DeployStatus.InProgress;
            }

            // Null or any value that is not a DeployStatus yields false.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so only one-way bindings can use this converter.
            throw new NotSupportedException();
        }
    }
}
