/*
 * Numeric helpers: they round values with a lower bound, compare doubles by the distance between
 * their bit patterns, and format numbers with the invariant culture.
 */
namespace RENLEZA.Aoi.ExtensionMethods
{
    using System;

    internal static class NumericExtensions
    {
        /// <summary>
        /// Default decimals for FormatNumber; the caps keep Math.Round within its accepted digit
        /// ranges, 28 for decimal and 15 for double.
        /// </summary>
        private const int DefaultPrecisionDecimals = 15;
        private const int MaxPrecisionDigits = 28;
        private const int MaxDoublePrecisionDigits = 15;

        /// <summary>
        /// The value as a parameter value, for writing to a parameter.
        /// </summary>
        internal static FenveZa.Parameters.Values.PValue AsPValue(this decimal value) => new FenveZa.Parameters.Values.PValue(value);

        internal static decimal FormatNumber(this decimal d, int decimals = DefaultPrecisionDecimals)
        {
            // Negative decimals are made positive and then capped; epsilon is 10^-precision, so
            // decimals 3 gives 0.001.
            var precision = Math.Min(Math.Abs(decimals), MaxPrecisionDigits);
            var multiplier = (decimal)Math.Pow(10, precision);
            var epsilon = decimal.One / multiplier;

            // Any value below epsilon, including zero and negative values, comes back as epsilon;
            // 0.0004 with 3 decimals returns 0.001.
            return d < epsilon ? epsilon : Math.Round(d, precision, MidpointRounding.AwayFromZero);
        }

        internal static double FormatNumber(this double value, int decimals = DefaultPrecisionDecimals)
        {
            var precision = Math.Min(Math.Abs(decimals), MaxDoublePrecisionDigits);
            // Epsilon here is built from decimals itself, not from the capped precision that the
            // rounding uses.
            var multiplier = Math.Pow(10, decimals);
            var epsilon = 1 / multiplier;

            return value < epsilon ? epsilon : Math.Round(value, precision, MidpointRounding.AwayFromZero);
        }

        internal static bool HasMinimalDifference(this double value1, double value2, int units)
        {
            var value1AsLong = BitConverter.DoubleToInt64Bits(value1);
            var value2AsLong = BitConverter.DoubleToInt64Bits(value2);

            // An arithmetic shift leaves only the sign; when the signs differ, only +0 and -0 can
            // still be equal.
            if (value1AsLong >> 63 != value2AsLong >> 63)
            {
                return value1 == value2;
            }

            // Doubles of the same sign order like their bit patterns, so the difference counts
            // representable steps; 1.0 and the next double above it differ by 1.
            return Math.Abs(value1AsLong - value2AsLong) <= units;
        }

        /// <summary>
        /// The invariant culture keeps '.' as the decimal separator whatever the machine culture
        /// is.
        /// </summary>
        internal static string ToStringInvariant(this decimal value)
            => value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        internal static string ToStringInvariant(this double value)
            => value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        internal static string ToStringInvariant(this int value)
            => value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        internal static string ToStringInvariant(this long value)
            => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            
    }
}
