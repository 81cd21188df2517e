namespace FenveZa.UICommon.WPFUserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Parameters.Values;
    using FenveZa.Common.WPFUserControls.Strings;

    /// <summary>
    /// Converts speed (that has dimensions only because it is a voltage source) to pole count.
    /// </summary>
    [ValueConversion(typeof(PValue), typeof(int))]
    public class ParameterValueToMotorPolesConverter : IValueConverter
    {
        /// <summary>
        /// Gets the unit represented by this control represented as pole count.
        /// </summary>
        public string UnitSymbol
        {
            get { return SR.MotorPolesUnitSymbol; }
        }

        /// <summary>
        /// Gets the zero label for the unit (speed units only). Null if the control does not support a special label.
        /// </summary>
        public string ZeroLabel
        {
            get { return SR.MotorPolesZeroLabel; }
        }


        /// <summary>
        /// Converts from frame speed to poles.
        /// </summary>
        /// <param name="value">The frame speed value.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>An integer between 2 and 62 that represents poles.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PValue)
            {
                var psVal = (PValue)value;
                // Only whole-number values convert; any fractional precision gives 0 poles.
                if (psVal.Precision == 0)
                {
                    // The stored value counts pole pairs, so 2 becomes 4 poles.
                    return psVal.AsInt * 2;
                }
            }

            return 0;
        }

        /// <summary>
        /// Converts from a number of poles to frame speed.
        /// </summary>
        /// <param name="value">The pole value to convert back.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>A frame speed value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                var intValue = (int)value;
                // Integer division halves an odd pole count downward, so 5 poles is stored as 2,
                // which displays as 4.
                var speedValue = intValue / 2;
                return new PValue(speedValue);
            }

            // A non-int value, such as a string from a TextBox, gives an unknown PValue rather
            // than throwing.
            return PValue.CreateUnknownPValue();
        }
    }
}
