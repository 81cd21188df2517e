/*
 * Computes the step as 10 to the power of minus the precision, scaled by the absolute unit ratio
 * when a unit is given. Precision 2 gives 0.01, and 10 with ratio 1000.
 */
using System;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Converters.ParameterConverters
{
    /// <summary>
    /// Converts ParameterPrecision to StepValue, which is used for the UpDown steps
    /// and can be thought of as how much one click changes a valaue in the UpDown.
    /// </summary>
    [System.Windows.Data.ValueConversion(typeof(FenveZa.Parameters.IParameter), typeof(double))]
    public class ParameterPrecisionToStepValueConverter : BindingProxyConverter<UserUnit>
    {
        internal override object Convert(object value, UserUnit userUnit)
        {
            int parameterValue;
            if (value is int i)
            {
                parameterValue = i;
            }
            else
            {
                // Non-int values yield null instead of a step.
                return null;
            }

            double forNoUserUnits = 1 / Math.Pow(10, parameterValue);
            return userUnit is null ? forNoUserUnits : Math.Abs(forNoUserUnits * (double)userUnit.Ratio);
        }
    }
}
