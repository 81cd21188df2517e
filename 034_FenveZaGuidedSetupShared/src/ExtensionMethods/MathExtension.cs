/*
 * Cuts a decimal to a given number of places toward zero instead of rounding it.
 */
namespace FenveZa.GuidedSetup.Shared.ExtensionMethods
{
    using System;

    public static class MathExtension
    {
        public static decimal Truncate(this decimal d, int places)
        {
            var rounded = Math.Round(d, places);

            if (d > decimal.Zero && rounded > d)
            {
                // The new decimal is one unit in the last place. For example, 1.239 at 2 places
                // rounds up to 1.24, so 0.01 comes off, giving 1.23.
                return rounded - new decimal(1, 0, 0, false, (byte)places);
            }

            if (d < decimal.Zero && rounded < d)
            {
                return rounded + new decimal(1, 0, 0, false, (byte)places);
            }

            return rounded;
        }
    }
}
