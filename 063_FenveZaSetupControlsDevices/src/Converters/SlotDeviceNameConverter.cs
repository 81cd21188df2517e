/*
 * Builds a display name for a slot module. Commander-family modules get their firmware version
 * appended in parentheses, and other modules show only the device name. Input that is not an
 * IClassifier gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Devices;
using FenveZa.Setup.Controls.Devices.Properties;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.UICommon.WPFCustomControls.Converters;

namespace FenveZa.Setup.Controls.Devices.Converters
{
    [ValueConversion(typeof(IClassifier), typeof(string))]
    public class SlotDeviceNameConverter : IValueConverter
    {
        readonly VersionNumberToStringConverter fwVersionNoConverter = new VersionNumberToStringConverter();

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var module = value as IClassifier;
            if (module != null)
            {
                if (Products.IsFamily(module, DriveFamily.Commander))
                {
                    // The invariant culture is passed whatever the binding's culture is.
                    var fwVer = fwVersionNoConverter.Convert(module.FirmwareVersion, targetType, parameter, CultureInfo.InvariantCulture) as string;
                    // When the version converter gives null or empty text, the raw FirmwareVersion
                    // value is shown instead.
                    var moduleFirmwareDisplay = string.IsNullOrEmpty(fwVer) ? $"{module.FirmwareVersion}" : fwVer ?? "";

                    // The result takes the form "DeviceName (version)".
                    return $"{module.DeviceName}{" ("}{moduleFirmwareDisplay}{")"}";
                }

                return module.DeviceName;
            }

            return string.Empty;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
