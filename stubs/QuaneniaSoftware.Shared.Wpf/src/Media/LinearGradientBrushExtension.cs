// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Media {

	/// <summary>The direction of a two-colour linear gradient.</summary>
	public enum LinearGradientType {
		Horizontal,
		Vertical,
		ForwardDiagonal,
		BackwardDiagonal,
		Diagonal1,
		Diagonal2,
		BottomRightToTopLeft
	}

	/// <summary>Creates linear gradient brushes.</summary>
	public static class LinearGradientBrushExtension {

		/// <summary>Creates a gradient from <paramref name="startColor"/> to <paramref name="endColor"/> in the given direction.</summary>
		public static LinearGradientBrush CreateBrush(Color startColor, Color endColor, LinearGradientType type) {
			return CreateBrush(startColor, endColor, type, 0d);
		}

		/// <summary>
		/// Creates a gradient from <paramref name="startColor"/> to <paramref name="endColor"/> in the given direction,
		/// the end colour reached at <paramref name="offset"/> (0 puts the end colour at the far end).
		/// </summary>
		public static LinearGradientBrush CreateBrush(Color startColor, Color endColor, LinearGradientType type, double offset) {
			Point start, end;
			switch (type) {
				case LinearGradientType.Vertical:
					start = new Point(0d, 0d); end = new Point(0d, 1d);
					break;
				case LinearGradientType.ForwardDiagonal:
				case LinearGradientType.Diagonal1:
					start = new Point(0d, 0d); end = new Point(1d, 1d);
					break;
				case LinearGradientType.BackwardDiagonal:
				case LinearGradientType.Diagonal2:
					start = new Point(1d, 0d); end = new Point(0d, 1d);
					break;
				case LinearGradientType.BottomRightToTopLeft:
					start = new Point(1d, 1d); end = new Point(0d, 0d);
					break;
				default:
					start = new Point(0d, 0d); end = new Point(1d, 0d);
					break;
			}
			LinearGradientBrush brush = new LinearGradientBrush() { StartPoint = start, EndPoint = end };
			brush.GradientStops.Add(new GradientStop(startColor, 0d));
			brush.GradientStops.Add(new GradientStop(endColor, (offset > 0d) && (offset <= 1d) ? offset : 1d));
			return brush;
		}
	}
}
