/*
 * Returns a model's rated power or rated current as an invariant-culture string, chosen by the
 * converter parameter "Power" or "Current". When the HD rated current text is exactly "0" or
 * "0.0", the ND properties are read instead of the HD ones. Any other parameter, or a value that
 * is not an IModel, yields an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Devices;
using FenveZa.Properties;

namespace FenveZa.Setup.Controls.Devices.Converters
{
    [ValueConversion(typeof(IModel), typeof(string))]
    public class DriveRatedCurrentToValueConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var modPropertyName = parameter as string;

            if (value is IModel model)
            {
                // The test is an exact string match, so a text such as "0.00" still takes the HD
                // branch.
                if (model.HDDriveRatedCurrentA.Equals("0") || model.HDDriveRatedCurrentA.Equals("0.0"))
                {
                    // Example: with HDDriveRatedCurrentA "0" and parameter "Power",
                    // NDMotorShaftPowerkW is returned. An unmatched parameter here falls through
                    // to the empty string.
                    if (modPropertyName == "Power")
                        return (model.Property("NDMotorShaftPowerkW") as IConstantValueProperty).Value
                                                                                                .ToString(
                                                                                                     CultureInfo
                                                                                                        .InvariantCulture);

                    if (modPropertyName == "Current")
                        return (model.Property("NDDriveRatedCurrentA") as IConstantValueProperty).Value.ToString(
                            CultureInfo.InvariantCulture);
                }
                else if (modPropertyName == "Power")
                {
                    return (model.Property("HDMotorShaftPowerkW") as IConstantValueProperty).Value.ToString(
                        CultureInfo.InvariantCulture);
                }
                else if (modPropertyName == "Current")
                {
                    return (model.Property("HDDriveRatedCurrentA") as IConstantValueProperty).Value.ToString(
                        CultureInfo.InvariantCulture);
                }
            }

            // Reached for non-model input and for parameters other than "Power" and "Current".
            return "";
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
