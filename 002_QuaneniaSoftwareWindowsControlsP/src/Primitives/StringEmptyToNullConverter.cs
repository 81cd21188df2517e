using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

    /// <summary>
    /// Provides an implementation of <see cref="IValueConverter"/> that returns <see langword="null"/> when an empty <see cref="string"/> is converted.
    /// </summary>
    /// <remarks>This converter should be used when a DataTemplate on a PropertyGrid is bound to the editor Value.</remarks>
    [ValueConversion(typeof(string), typeof(object))]
    public class StringEmptyToNullConverter : IValueConverter {

        // Fields
        private static readonly StringEmptyToNullConverter FInstance = new StringEmptyToNullConverter();

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// The converted value used by the binding target.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value is string) {
                // Convert empty string to null
                if (((string)value).Length == 0) return null;
            }
            return value;
        }

        /// <summary>
        /// Converts a value back.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert back to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A value that is converted back to the source of the binding.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value == null) return String.Empty;
            return value;
        }

        /// <summary>
        /// Gets an instance of this <see cref="StringEmptyToNullConverter"/>.
        /// </summary>
        /// <value>
        /// An instance of this <see cref="StringEmptyToNullConverter"/>.
        /// </value>
        public static StringEmptyToNullConverter Instance {
            get {
                return FInstance;
            }
        }

    }
}
