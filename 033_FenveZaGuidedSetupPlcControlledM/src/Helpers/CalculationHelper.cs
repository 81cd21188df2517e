/*
 * Turns a ratio of two doubles into a ratio of two ints. Rationalize divides and maps unusable or
 * tiny results to 0/1. RealToFraction splits off the integer part, then narrows the fractional
 * part between 0/1 and 1/1 by repeated mediants until one is within a tolerance relative to the
 * value.
 */
using System;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Helpers
{
    internal static class CalculationHelper
    {
        internal static void Rationalize(
                                        double numerator, double denominator,
                                        out int numeratorResult, out int denominatorResult)
        {
            // 2^-31 serves both as the cutoff for tiny results and as the relative accuracy of the
            // search.
            const double tolerance = 1.0 / (1L << 31);

            double realValue;
            if (Math.Abs(denominator - 1d) < tolerance)
            {
                realValue = numerator;
            }
            else
            {
                realValue = numerator / denominator;
            }

            // Negative ratios also fall below the tolerance, so no negative value goes on from
            // here; for example, 3 and 4 give 0.75, which becomes 3/4.
            if (double.IsInfinity(realValue) || double.IsNaN(realValue) || realValue < tolerance)
            {
                numeratorResult = 0;
                denominatorResult = 1;
                return;
            }

            var fraction = RealToFraction(realValue, tolerance);
            numeratorResult = fraction.N;
            denominatorResult = fraction.D;
        }

        /// <summary>
        /// Accuracy must lie strictly between 0 and 1. A negative value is searched as its
        /// magnitude, and the sign is put back on the numerator.
        /// </summary>
        public static Fraction RealToFraction(double value, double accuracy)
        {
            if (accuracy <= 0.0 || accuracy >= 1.0)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(accuracy),
                    "Must be > 0 and < 1."
                                                        );
            }

            var sign = Math.Sign(value);

            if (sign == -1)
            {
                value = Math.Abs(value);
            }

            // Accuracy is used as percentage here.
            var epsilon = sign == 0 ? accuracy : value * accuracy;

            // Separate the integer part of the value.
            var integerPart = (int) Math.Floor(value);
            value -= integerPart;

            // A remainder within epsilon of 0 or of 1 rounds to the integer part or to the next
            // integer; otherwise 2.5 would give 1/2 and return 5/2.
            if (value < epsilon)
            {
                return new Fraction(sign * integerPart, 1);
            }

            if (1 - epsilon < value)
            {
                return new Fraction(sign * (integerPart + 1), 1);
            }

            // The lower fraction is 0/1
            double lowerN = 0;
            double lowerD = 1;

            // The upper fraction is 1/1
            double upperN = 1;
            double upperD = 1;

            double middleN;
            double middleD;
            // Tracing 0.75: mediant 1/2 is below, so it becomes the lower bound; 2/3 is below as
            // well; 3/4 lies within epsilon and ends the loop.
            while (true)
            {
                // The middle fraction is (lower_n + upper_n) / (lower_d + upper_d).
                middleN = lowerN + upperN;
                middleD = lowerD + upperD;

                // If the middle is equal to target, return
                if (middleD * (value + epsilon) < middleN)
                {
                    upperN = middleN;
                    upperD = middleD;
                }
                else if (middleN < (value - epsilon) * middleD)
                {
                    lowerN = middleN;
                    lowerD = middleD;
                }
                else
                {
                    break;
                }
            }

            // Handle the case when the integer part is a part of the fraction.
            return new Fraction((int) Math.Floor(integerPart * middleD + middleN) * sign,
                                 (int) Math.Floor(middleD));
        }

        /// <summary>
        /// The numerator carries the sign; a denominator from RealToFraction is at least 1.
        /// </summary>
        internal struct Fraction
        {
            public Fraction(int n, int d)
            {
                N = n;
                D = d;
            }

            public int N { get; }

            public int D { get; }
        }
    }
}
