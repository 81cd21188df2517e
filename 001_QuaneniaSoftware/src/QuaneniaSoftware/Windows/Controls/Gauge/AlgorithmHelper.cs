using System;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Angle arithmetic of the gauges. Angles are in degrees, 0 pointing right (+X) and growing clockwise (Y down), as
	/// <see cref="System.Windows.Media.RotateTransform"/> turns.
	/// </summary>
	internal static class AlgorithmHelper {

		/// <summary>Returns the angle brought into the range [0, 360).</summary>
		public static double NormalizeAngle(double angle) {
			if (double.IsNaN(angle) || double.IsInfinity(angle))
				return 0d;
			angle %= 360d;
			if (angle < 0d)
				angle += 360d;
			return angle;
		}

		public static double Normalize(double angle) => NormalizeAngle(angle);

		public static double AdjustAngle(double angle) => NormalizeAngle(angle);

		public static double CalculateAngle(double angle) => NormalizeAngle(angle);

		public static double a(double angle) => NormalizeAngle(angle);

		public static double ConvertAngleToRadians(double angle) {
			return angle * Math.PI / 180d;
		}

		/// <summary>Returns the point at <paramref name="angle"/> on the circle of <paramref name="radius"/> around <paramref name="center"/>.</summary>
		public static Point GetPointOnCircle(Point center, double radius, double angle) {
			double radians = ConvertAngleToRadians(angle);
			return new Point(center.X + radius * Math.Cos(radians), center.Y + radius * Math.Sin(radians));
		}

		public static Point a(Point center, double radius, double angle) => GetPointOnCircle(center, radius, angle);

		/// <summary>Returns the angle of <paramref name="point"/> seen from <paramref name="center"/>.</summary>
		public static double GetAngle(Point center, Point point) {
			return NormalizeAngle(Math.Atan2(point.Y - center.Y, point.X - center.X) * 180d / Math.PI);
		}

		/// <summary>Returns the clockwise sweep from <paramref name="startAngle"/> to <paramref name="angle"/>, in [0, 360).</summary>
		public static double GetAngle(double startAngle, double angle) {
			return NormalizeAngle(angle - startAngle);
		}
	}
}
