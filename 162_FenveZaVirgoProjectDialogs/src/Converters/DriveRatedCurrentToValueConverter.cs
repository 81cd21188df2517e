using System;
using System.Globalization;
using System.Windows.Data;

using FenveZa.Devices;
using FenveZa.Properties;

namespace FenveZa.Virgo.Project.Dialogs.Converters
{
    /// <summary>
    /// Converts a model to the motor shaft power or the drive rated current.
    /// The chosen value as "Power" or "Current" is provided in the ConverterParameter of the binding.
    /// </summary>
    [ValueConversion(typeof(IModel), typeof(string))]
    class DriveRatedCurrentToValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IModel m = value as IModel;
            // The parameter must be exactly "Power" or "Current", case-sensitive; any other value,
            // or a non-string, falls through to the empty string.
            string s = parameter as string;
            if (m != null)
            {
                // The heavy-duty current is compared as text, so only the exact strings "0" and
                // "0.0" select the normal-duty rating; "0.00" or " 0" would keep the heavy-duty
                // values.
                if (m.HDDriveRatedCurrentA.Equals("0") || m.HDDriveRatedCurrentA.Equals("0.0"))
                {
                    if (s == "Power")
                    {
                        // using InvariantCulture - None of the MDS information is culture specific
                        return (m.Property("NDMotorShaftPowerkW") as IConstantValueProperty).Value.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (s == "Current")
                    {
                        // using InvariantCulture - None of the MDS information is culture specific
                        return (m.Property("NDDriveRatedCurrentA") as IConstantValueProperty).Value.ToString(CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    if (s == "Power")
                    {
                        // using InvariantCulture - None of the MDS information is culture specific
                        return (m.Property("HDMotorShaftPowerkW") as IConstantValueProperty).Value.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (s == "Current")
                    {
                        // using InvariantCulture - None of the MDS information is culture specific
                        return (m.Property("HDDriveRatedCurrentA") as IConstantValueProperty).Value.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            // Returned for a null or non-model value and for an unrecognised parameter, so the
            // screen shows a blank field instead of an error.
            return "";
        }

        /// <summary>
        /// The displayed rating is read-only, so conversion back is refused.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
