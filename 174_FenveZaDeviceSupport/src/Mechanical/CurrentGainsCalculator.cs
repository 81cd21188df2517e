/*
 * Derives current-loop Kp and Ki gains from full-scale current, voltage, ld and stator resistance,
 * and Ki takes the Kp result as input. Null inputs give null. A voltage outside the table gives a
 * Kp of 0, and a non-positive ld or resistance gives a Ki of 0.
 */
using FenveZa.Devices;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FenveZa.DeviceSupport.Mechanical
{
    internal static class CurrentGainsCalculator
    {
        /// <summary>
        /// Only these four voltages have a k value.
        /// </summary>
        private static readonly Dictionary<int, int> KValueLookup = new Dictionary<int, int>
        {
            {200, 1045},
            {400, 522},
            {575, 438},
            {690, 364},
        };

        public static decimal? CalculateCurrentLoopKpGain(IDevice device, decimal? ld)
        {
            if (ld == null || device == null) return null;
            // FullScaleCurrentKc is a string parsed with the invariant culture, so a '.' decimal
            // point is expected whatever the machine's locale.
            return CalculateCurrentLoopKpGain(
                double.Parse(device.Model.FullScaleCurrentKc, CultureInfo.InvariantCulture),
                device.Model.Voltage,
                ld.Value);
        }

        public static decimal CalculateCurrentLoopKpGain(double fullScaleCurrentKc, int voltage, decimal ld)
        {
            if (!KValueLookup.TryGetValue(voltage, out int k))
            {
                return 0;
            }

            // Example: voltage 400, ld 2 and full scale 10 give 522 × 0.002 × 10 = 10.44, which
            // rounds to 10. decimal.Round rounds halves to even.
            return decimal.Round((decimal)(k * ((double)ld / 1000) * fullScaleCurrentKc));
        }

        public static decimal? CalculateCurrentLoopKiGain(decimal? currentLoopKpGain, decimal? ld, decimal? statorResistance)
        {
            if (statorResistance == null || currentLoopKpGain == null || ld == null)
            {
                return null;
            }

            // Example: Kp 10, ld 2 and resistance 0.5 give (10 × 256 × 0.000167) / (0.002 / 0.5) =
            // 0.42752 / 0.004 = 106.88, which rounds to 107.
            decimal currentLoopKiGain = (ld > 0 && statorResistance > 0)
                ? (decimal)Math.Round(((double)currentLoopKpGain.Value * 256 * 0.000167) / (((double)ld.Value / 1000) / (double)statorResistance.Value), 0)
                : 0;
            return currentLoopKiGain;
        }
    }
}
