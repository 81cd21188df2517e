/*
 * Works out how many decimal places to show for a parameter from its precision and the user unit.
 * It returns a standard "F<n>" numeric format string for bindings and exposes the same calculation
 * statically to the long converter.
 */
using System;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Converters.ParameterConverters
{
    [System.Windows.Data.ValueConversion(typeof(IParameter), typeof(string))]
    public class ParameterPrecisionToNumberFormatConverter : BindingProxyConverter<UserUnit>
    {
        private static readonly ParameterPrecisionToStepValueConverter PrecisionToStepValueConverter = new ParameterPrecisionToStepValueConverter();

        internal override object Convert(object value, UserUnit userUnit)
        {
            // A value that is not an int is treated as precision 0.
            var displayPrecision = PrecisionToDisplay((value as int?) ?? 0, userUnit);

            return $"F{displayPrecision}";
        }

        public static int PrecisionToDisplay(int parameterPrecision, UserUnit userUnit)
        {
            double logarithmicStepValue = Math.Log10(Math.Abs((double)PrecisionToStepValueConverter.Convert(parameterPrecision, userUnit)));
            // -Infinity can be returned if the ratio between the persistent unit and the UserUnit
            // brings the ParameterPrecisionToStepValueConverter to return zero.  We return
            // a significant figure (precision) of zero in that case.
            if (double.IsInfinity(logarithmicStepValue))
            {
                return 0; 
            }

            // The decimals are the ceiling of minus log10 of the step, never below zero. Precision
            // 2 with ratio 1 gives a step of 0.01 and "F2". With ratio 1000 the step is 10, log10
            // is 1, and the result is 0 decimals.
            int precision = (int)Math.Max(0, Math.Ceiling(-1 * logarithmicStepValue));
            return precision;
        }
    }
}
