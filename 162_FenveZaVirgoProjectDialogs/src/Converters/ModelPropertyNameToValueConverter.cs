/*
 * WPF one-way converter that turns a model property, named by the converter parameter, into a
 * decimal for display. A constant-value property gives its AsDecimal value; a string property is
 * parsed with Convert.ToDecimal under the current thread culture, not the binding culture. A null
 * model, empty parameter, other property type or unparsable string each give 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Virgo.Project.Dialogs.Converters
{
    [ValueConversion(typeof(IModel), typeof(String))]
    internal class ModelPropertyNameToValueConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var model = value as IModel;
            var propertyName = (String)parameter;
            if (model != null && !String.IsNullOrEmpty(propertyName))
            {
                var constantProperty = model.Property(propertyName) as IConstantValueProperty;
                if (constantProperty != null)
                {
                    PValue pValue = constantProperty.Value;
                    return pValue.AsDecimal;
                }

                var stringProperty = model.Property(propertyName) as IStringProperty;
                if (stringProperty != null)
                {
                    // Format or overflow errors are swallowed, so the UI shows 0 instead of a
                    // binding error; for example "abc" gives 0.0.
                    try
                    {
                        return System.Convert.ToDecimal(stringProperty.Value);
                    }
                    catch
                    {
                        return 0.0m;
                    }
                }
                return 0.0m;
            }
            return 0.0m;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
