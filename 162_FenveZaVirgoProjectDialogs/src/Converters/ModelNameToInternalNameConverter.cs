/*
 * WPF one-way converter that shows a model's name: it returns the InternalName string property
 * when that value begins with "AL" (ordinal, case-sensitive), otherwise model.Name, and an empty
 * string for anything that is not an IModel. ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Devices;
using FenveZa.Properties;

namespace FenveZa.Virgo.Project.Dialogs.Converters
{
    [ValueConversion(typeof(IModel), typeof(String))]
    internal class ModelNameToInternalNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var model = value as IModel;
            if (model == null)
            {
                return String.Empty;
            }
            var internalName = model.Property("InternalName") as IStringProperty;
            if (internalName?.Value != null && internalName.Value.StartsWith("AL", StringComparison.Ordinal))
            {
                return internalName.Value;
            }
			return model.Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
