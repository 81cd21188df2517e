namespace FenveZa.UICommon.WPFCustomControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using FenveZa.Common.Utils;

    /// <summary>
    /// Converts a version number packed as four decimal pairs (1020304) to "V01.02.03.04"; a zero
    /// version gives <see cref="ZeroString"/> when that is set.
    /// </summary>
    [ValueConversion(typeof(int), typeof(string))]
    public class VersionNumberToStringConverter : IValueConverter
    {
        public string ZeroString { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return ZeroString ?? string.Empty;
            }

            int version = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            if (version == 0 && ZeroString != null)
            {
                return ZeroString;
            }

            return new FirmwareVersion(version).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
