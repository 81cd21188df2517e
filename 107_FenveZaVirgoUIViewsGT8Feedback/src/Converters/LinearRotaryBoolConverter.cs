/*
 * Value converters that turn a bound PValue into what a control shows, and turn the control's
 * value back into a PValue. One pair drives two radio buttons from a single value, with the
 * converter parameter saying which button is asking. The other maps a PValue to a double for
 * numeric input. Each Convert unwraps the PValue, and each ConvertBack builds a new PValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Converters
{
    using FenveZa.Parameters.Values;

    /// <summary>
    /// Maps a bound PValue to the checked state of the linear or rotary radio button.
    /// </summary>
    [ValueConversion(typeof(PValue), typeof(bool))]
    internal class LinearRotaryBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // "linear" PValue is 1
            if (value is PValue)
                value = ((PValue)value).AsBool;
            // Only the exact string "Linear" passes the bool through. Any other parameter, null
            // included, gives its negation, so one bound value checks exactly one of the two
            // buttons.
            if (parameter is string && (string)parameter == "Linear")
            {
                if (value is bool)
                {
                    return (bool)value;
                }
            }
            else
            {
                if (value is bool)
                    return !(bool)value;
            }

            // Reached when value was neither a PValue nor a bool, for example null, so the button
            // shows as unchecked.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With the "Linear" parameter true maps to PValue 1 and false to PValue 0; otherwise inverted.
            if(value is bool)
            {
                // Compares the checked state with whether this is the Linear button. For example,
                // a checked rotary button gives true == false, which yields PValue(0).
                if((bool)value == (parameter is string && (string)parameter == "Linear"))
                    return new PValue(1);
                return new PValue(0);
            }
            return double.NaN;
        }
    }

    [ValueConversion(typeof(PValue), typeof(double))]
    internal class PValueToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PValue)
            {
                return ((PValue)value).AsDouble;
            }
            return double.NaN;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a boxed byte; a string parameter fails this test and gives an
            // unset PValue.
            if (value is double && parameter is byte)
            {
                return new PValue((double)value, (byte)parameter);
            }
            return new PValue(0m, ValueStatus.TypeNotSet);
        }
    }

    [ValueConversion(typeof(PValue), typeof(bool))]
    internal class RadioButtonIsCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            PValue pValue = (PValue)value;

            // Compares the parameter's text, so any non-null parameter other than "On" selects the
            // inverted mapping.
            if (parameter.ToString() == "On")
                return pValue.AsBool;

            return !(pValue.AsBool);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter.ToString() == "On")
                return (bool)value == true ? new PValue(1) : new PValue(0);

            // Inverted mapping: a checked button writes PValue(0) and an unchecked one writes
            // PValue(1).
            return (bool)value == true ? new PValue(0) : new PValue(1);
        }
    }
}
