/*
 * Rounds a gauge value by RoundMode. NaN, infinities and any unlisted mode pass through unchanged.
 */
using System;
using QuaneniaSoftware.Windows.Controls.Gauge;

namespace QuaneniaSoftware.Windows.Data {

	/// <summary>Rounding of the values the gauges show.</summary>
	internal static class MathHelper {

		/// <summary>Rounds <paramref name="value"/> as <paramref name="mode"/> says.</summary>
		public static double Round(RoundMode mode, double value) {
			if (double.IsNaN(value) || double.IsInfinity(value))
				return value;
			switch (mode) {
				case RoundMode.Round7:
					return Math.Round(value, 7);
				case RoundMode.TowardsInfinity:
					// Differs from Round7 only at midpoints, which go away from zero instead of to
					// the even digit.
					return Math.Round(value, 7, MidpointRounding.AwayFromZero);
				case RoundMode.RoundSignificantDigits:
					if (value == 0d)
						return 0d;
					// Scale is the power of ten just above the magnitude: 123.456 gives
					// floor(2.09) + 1 = 3 and a scale of 1000, so 0.123456 is rounded to 15
					// places. Zero returns earlier because Log10(0) is negative infinity.
					double scale = Math.Pow(10d, Math.Floor(Math.Log10(Math.Abs(value))) + 1d);
					return scale * Math.Round(value / scale, 15);
				default:
					return value;
			}
		}
	}
}
