using System;
using System.Globalization;

namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods
{
    /// <summary>
    /// Numbers kept as settings are written in the invariant culture.
    /// </summary>
    public static class NumericExtensions
    {
        public static string ToStringInvariant(this decimal value) => value.ToString(CultureInfo.InvariantCulture);

        public static string ToStringInvariant(this double value) => value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Rounds half away from zero to the given places (15 by default); anything below one unit
        /// in the last place, zero and negatives included, comes back as that unit.
        /// </summary>
        public static decimal FormatNumber(this decimal value, int decimals = 15)
        {
            var precision = Math.Min(Math.Abs(decimals), 28);
            var epsilon = decimal.One / (decimal)Math.Pow(10, precision);
            return value < epsilon ? epsilon : Math.Round(value, precision, MidpointRounding.AwayFromZero);
        }

        public static double FormatNumber(this double value, int decimals = 15)
        {
            var precision = Math.Min(Math.Abs(decimals), 15);
            var epsilon = 1 / Math.Pow(10, precision);
            return value < epsilon ? epsilon : Math.Round(value, precision, MidpointRounding.AwayFromZero);
        }
    }
}
