using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	internal static class ColorHelper {
		public static Color ScaleColor(Color color, float factor) =>
			ScaleColorWithAlpha(color, factor, color.A);

		public static Color ScaleColorWithAlpha(Color color, float factor, byte alpha) {
			if (factor >= 0f && factor <= 10f) {
				// Factor 5 multiplies by 0.5; Multiply also scales alpha, so it is reset.
				Color result = Color.Multiply(color, factor / 10f);
				result.A = alpha;
				return result;
			}
			return color;
		}

		public static Color ShadeColor(Color color, float factor) =>
			ShadeColorWithAlpha(color, factor, color.A);

		public static Color ShadeColorWithAlpha(Color color, float factor, byte alpha) {
			Color result;
			// Factors of 1 or more return the color as is; NaN still shades.
			if (!(factor >= 1f)) {
				result = (color == Colors.Black) ? Color.FromArgb(color.A, 30, 30, 30) : color;
				result = Color.Multiply(result, factor);
				result.A = alpha;
				return result;
			}
			return color;
		}
	}
}
