namespace FenveZa.Virgo.Views.Common.SharedDashboard.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Converts a Null to Empty ImageSource
    /// </summary>
    internal class NullToEmptyImageSourceConverter : IValueConverter
    {
        #region Public Methods and Operators

        /// <summary>
        /// Returns the value, or an empty image when the value is null.
        /// </summary>
        /// <param name="value">
        /// The image source.
        /// </param>
        /// <param name="targetType">
        /// Type of the target.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// The value, or an empty image.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings get an empty image instead of null, so an image control bound to a missing
            // source gets a BitmapImage rather than null.
            return value ?? new BitmapImage();
        }

        /// <summary>
        /// Not implemented function.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// Type of the target.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// Not implemened exception.
        /// </returns>
        /// <exception cref="NotImplementedException"/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way use only; a two-way binding through this converter throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
