/*
 * Base for converters that get their context through the ConverterParameter. The parameter must be
 * a BindingProxy whose DataContext is of type TDataContext. Both interface methods unwrap it and
 * pass the value and that context to the internal overloads that derived classes supply.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Converters.ParameterConverters
{
    /// <summary>
    /// Returns a particular type of DataContext from a Binding Proxy
    /// </summary>
    /// <typeparam name="TDataContext">Class of the DataContext expected</typeparam>
    public abstract class BindingProxyConverter<TDataContext> : IValueConverter where TDataContext : class
    {
        internal abstract object Convert(object value, TDataContext context);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, DataFromBindingProxy(parameter));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(value, DataFromBindingProxy(parameter));
        }

        /// <summary>
        /// Returns null when the parameter is not a BindingProxy or its DataContext has another
        /// type, so every override must accept a null context.
        /// </summary>
        private static TDataContext DataFromBindingProxy(object bindingProxy)
        {
            if (bindingProxy is BindingProxy proxy && proxy.DataContext is TDataContext context)
            {
                return context;
            }

            return null;
        }

        /// <summary>
        /// Unless a derived class overrides this, converting back yields null.
        /// </summary>
        internal virtual object ConvertBack(object value, TDataContext context)
        {
            return null;
        }
    }
}
