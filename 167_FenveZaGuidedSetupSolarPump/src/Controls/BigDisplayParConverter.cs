/*
 * A multi-binding converter that turns a PValue and its parameter view model into one display
 * string: the value formatted through PValue.ToString with the view model, followed directly by
 * the unit symbol. ConvertBack throws, so it works one way only.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.Controls
{
    public class BigDisplayParConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must supply exactly two values, PValue first and view model second.
            // Anything else, or either value still unset, returns UnsetValue.
            if ((values == null) || (values.Length != 2) || values.Any(x => x == DependencyProperty.UnsetValue)) return DependencyProperty.UnsetValue;

            if (values[0] is PValue pValue)
            {
                if (values[1] is IParameterViewModel parameterViewModel)
                {
                    return pValue.ToString(parameterViewModel) + parameterViewModel.UnitSymbol;
                }
            }

            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
