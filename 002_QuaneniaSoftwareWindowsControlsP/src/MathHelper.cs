namespace QuaneniaSoftware.Windows.Data {

	/// <summary>Range checks used by the tree list view's layout.</summary>
	internal static class MathHelper {

		/// <summary>Returns <paramref name="value"/> kept within <paramref name="minimum"/> and <paramref name="maximum"/>.</summary>
		public static int Range(int value, int minimum, int maximum) {
			if (value < minimum)
				return minimum;
			if (value > maximum)
				return maximum;
			return value;
		}

		/// <summary>Returns <paramref name="value"/> kept within <paramref name="minimum"/> and <paramref name="maximum"/>.</summary>
		public static double Range(double value, double minimum, double maximum) {
			if (value < minimum)
				return minimum;
			if (value > maximum)
				return maximum;
			return value;
		}
	}
}
