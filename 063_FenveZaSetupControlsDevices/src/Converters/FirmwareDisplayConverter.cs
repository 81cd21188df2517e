/*
 * Shows an integer firmware version as a dotted "V" string, or a localized upload-required message
 * when the version is zero. Values that are not int pass through unchanged in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Setup.Controls.Devices.Properties;

namespace FenveZa.Setup.Controls.Devices.Converters
{
    public class FirmwareDisplayConverter : IValueConverter
    {
        private readonly int[] _decimalIndexes = { 2, 5, 8 };

        object IValueConverter.Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            if (value is int)
            {
                var version = (int)value;

                if (version == 0)
                    return SR.FwUploadRequired;

                var valueStr = version.ToString();
                // The version is left-padded with zeros to at least eight digits, so the dot
                // positions always land inside the string.
                while (valueStr.Length < 8)
                    valueStr = "0" + valueStr;

                foreach (var index in _decimalIndexes)
                    valueStr = valueStr.Insert(index, ".");

                return "V" + valueStr;
            }

            return value;
        }

        object IValueConverter.ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture) =>
            value;
    }
}
