/*
 * Builds darker variants of WPF colours. Scaling multiplies the channels by a factor from 0 to 10,
 * divided by 10. Shading multiplies them by a factor below 1. Both paths then set the alpha the
 * caller asked for, and every other method passes straight to one of these two.
 */
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	internal static class ColorHelper {
		public static Color ScaleColor(Color color, float factor) =>
			ScaleColorWithAlpha(color, factor, color.A);

		public static Color ScaleColorWithAlpha(Color color, float factor, byte alpha) {
			// Factors outside 0 to 10 return the colour unchanged; a factor of 5 multiplies each
			// channel by 0.5.
			if (factor >= 0f && factor <= 10f) {
				Color result = Color.Multiply(color, factor / 10f);
				// Color.Multiply scales alpha as well, so alpha is set again here.
				result.A = alpha;
				return result;
			}
			return color;
		}

		public static Color ShadeColor(Color color, float factor) =>
			ShadeColorWithAlpha(color, factor, color.A);

		public static Color ShadeColorWithAlpha(Color color, float factor, byte alpha) {
			Color result;
			if (!(factor >= 1f)) {
				// Pure black would stay black under any multiplier, so shading starts from dark
				// grey 30,30,30 instead.
				result = (color == Colors.Black) ? Color.FromArgb(color.A, 30, 30, 30) : color;
				result = Color.Multiply(result, factor);
				result.A = alpha;
				return result;
			}
			return color;
		}

		// Other names callers use: a factor of 0 to 10 scales the colour (ScaleColor), a factor below 1 shades it
		// (ShadeColor).
		public static Color a(Color color, float factor, byte alpha) => ScaleColorWithAlpha(color, factor, alpha);

		public static Color MultiplyMaximum(Color color, float factor) => ScaleColor(color, factor);

		public static Color MultiplyMinimum(Color color, float factor) => ScaleColor(color, factor);

		public static Color AdjustLightness(Color color, float factor) => ScaleColor(color, factor);

		public static Color AdjustDarkness(Color color, float factor) => ScaleColor(color, factor);

		public static Color Darken(Color color, float factor) => ScaleColor(color, factor);

		/// <summary>
		/// Brighten and Lighten both go through ShadeColor, so a factor of 1 or more returns the
		/// colour unchanged.
		/// </summary>
		public static Color Brighten(Color color, float factor) => ShadeColor(color, factor);

		public static Color Lighten(Color color, float factor) => ShadeColor(color, factor);
	}
}
