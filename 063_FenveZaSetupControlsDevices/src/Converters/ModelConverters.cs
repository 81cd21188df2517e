/*
 * Two one-way converters that read named properties from a device model. The first chooses a
 * display name from the model's "InternalName" string property. The second looks up the property
 * named by the converter parameter and returns it as a boxed decimal. It tries a constant-value
 * property first and then a string property, and falls back to 0 whenever nothing usable is found.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Setup.Controls.Devices.Converters
{
    [ValueConversion(typeof(IModel), typeof(string))]
    public class ModelNameToInternalNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-model value leaves model null, so the result is null.
            var model = value as IModel;
            var internalName = model?.Property("InternalName") as IStringProperty;
            // An internal name starting with "AL" is shown in place of the model name. Any other
            // internal name, short or missing, falls back to the model name.
            return internalName?.Value?.StartsWith("AL", StringComparison.Ordinal) == true ? internalName.Value : model?.Name;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture) =>
            throw new NotImplementedException();
    }

    [ValueConversion(typeof(IModel), typeof(string))]
    public class ModelPropertyNameToValueConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var model = value as IModel;
            // This direct cast throws if the parameter is anything other than a string or null.
            var propertyName = (string)parameter;

            if (model != null && !string.IsNullOrEmpty(propertyName))
            {
                // Constant-value properties take priority; a property of any other type falls
                // through to the string check and then to 0.
                var constantValudProperty = model.Property(propertyName) as IConstantValueProperty;
                if (constantValudProperty != null)
                {
                    var val = constantValudProperty.Value;
                    // The value is returned as a decimal, not as text.
                    return val.AsDecimal;
                }

                var stringProperty = model.Property(propertyName) as IStringProperty;
                if (stringProperty != null)
                {
                    try
                    {
                        // Parsing uses the current culture because no format provider is given. If
                        // it fails, 0 is returned.
                        return System.Convert.ToDecimal(stringProperty.Value);
                    }
                    catch
                    {
                        return 0.0M;
                    }
                }
            }

            // Covers a null model, an empty property name, and a property that is neither a
            // constant value nor a string.
            return 0.0M;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
