/*
 * Computes current-loop proportional (Kp) and integral (Ki) gains from an inductance value ld. Kp
 * scales ld by a per-voltage constant and the device's full-scale current, and its result is an
 * input to the Ki calculation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FenveZa.Devices;

namespace FenveZa.ExtendedMotorDatabase.Calculators
{
    internal static class CurrentGainsCalculator
    {
        /// <summary>
        /// Keyed by the device model's voltage; a voltage that is not listed here makes Kp zero.
        /// </summary>
        private static readonly Dictionary<int, int> KValueLookup = new Dictionary<int, int>
        {
            { 200, 1045 },
            { 400, 522 },
            { 575, 438 },
            { 690, 364 }
        };

        public static decimal? CalculateCurrentLoopKpGain(IDevice device, decimal? ld)
        {
            if (ld == null || device == null)
            {
                return null;
            }

            // FullScaleCurrentKc is a string parsed with the invariant culture, so a non-numeric
            // value throws here.
            return CalculateCurrentLoopKpGain(
                double.Parse(device.Model.FullScaleCurrentKc, CultureInfo.InvariantCulture),
                device.Model.Voltage,
                ld.Value);
        }

        public static decimal CalculateCurrentLoopKpGain(double fullScaleCurrentKc, int voltage, decimal ld)
        {
            if (!KValueLookup.TryGetValue(voltage, out var kValue))
            {
                return 0;
            }

            // Example: voltage 400, ld 2 and full-scale current 10 give 522 × 0.002 × 10 = 10.44,
            // which rounds to 10.
            return Math.Round((decimal)(kValue * ((double)ld / 1000) * fullScaleCurrentKc));
        }

        public static decimal? CalculateCurrentLoopKiGain(decimal? currentLoopKpGain, decimal? ld, decimal? statorResistance)
        {
            if (statorResistance == null || currentLoopKpGain == null || ld == null)
            {
                return null;
            }

            // A non-positive ld or resistance returns 0 and keeps the divisor from being zero.
            // Example: Kp 10, ld 2 and resistance 1 give 0.42752 / 0.002 = 213.76, which rounds to
            // 214.
            if (ld > 0 && statorResistance > 0)
            {
                return (decimal)Math.Round(
                    (double)currentLoopKpGain * 256 * 0.000167 / ((double)ld.Value / 1000 /
                    (double)statorResistance.Value), 0);
            }

            return 0;
        }
    }
}
