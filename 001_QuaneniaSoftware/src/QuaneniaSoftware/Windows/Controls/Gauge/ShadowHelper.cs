/*
 * Fills a geometry with one shared translucent black brush to draw its drop shadow. The shadow is
 * shifted by a screen offset that stays put even when the drawing context is rotated. Every
 * overload and alias ends up in the six-argument DrawShadow. That method pushes a translation and,
 * optionally, the caller's transform, fills the geometry, and pops both again.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>Draws the drop shadow of a gauge geometry.</summary>
	internal static class ShadowHelper {

		/// <summary>
		/// The brush is created lazily and frozen once, so every call reuses the same unmodifiable
		/// brush.
		/// </summary>
		private static Brush shadowBrush;

		private static Brush ShadowBrush {
			get {
				if (shadowBrush == null) {
					shadowBrush = new SolidColorBrush(Color.FromArgb(0x40, 0, 0, 0));
					shadowBrush.Freeze();
				}
				return shadowBrush;
			}
		}

		public static void DrawShadow(DrawingContext drawingContext, Geometry geometry, double offsetX, double offsetY) {
			DrawShadow(drawingContext, geometry, offsetX, offsetY, 0d, null);
		}

		public static void DrawShadow(DrawingContext drawingContext, Geometry geometry, double offsetX, double offsetY, double angle) {
			DrawShadow(drawingContext, geometry, offsetX, offsetY, angle, null);
		}

		/// <summary>
		/// Draws <paramref name="geometry"/> in the shadow brush, moved by (<paramref name="offsetX"/>, <paramref name="offsetY"/>)
		/// on screen while the context is turned by <paramref name="angle"/> degrees; <paramref name="transform"/>, when
		/// given, is applied to the geometry as the caller applies it when drawing.
		/// </summary>
		public static void DrawShadow(DrawingContext drawingContext, Geometry geometry, double offsetX, double offsetY, double angle, Transform transform) {
			// A null context throws. A null geometry draws nothing.
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");
			if (geometry == null)
				return;
			// The offset is rotated by minus the angle so that the context's own rotation brings
			// it back to the requested screen offset. For example, offset (4, 0) at 90 degrees
			// becomes (0, -4), and a 90-degree rotation maps that back to (4, 0).
			double radians = -angle * Math.PI / 180d;
			double x = offsetX * Math.Cos(radians) - offsetY * Math.Sin(radians);
			double y = offsetX * Math.Sin(radians) + offsetY * Math.Cos(radians);
			// The translation is pushed first, so it is outermost: the geometry is moved after the
			// caller's transform has been applied to it.
			drawingContext.PushTransform(new TranslateTransform(x, y));
			if (transform != null)
				drawingContext.PushTransform(transform);
			drawingContext.DrawGeometry(ShadowBrush, null, geometry);
			// Pops must mirror the pushes in reverse order. Otherwise later drawing on the same
			// context would inherit this shadow's transforms.
			if (transform != null)
				drawingContext.Pop();
			drawingContext.Pop();
		}

		// Other names callers use for DrawShadow.
		public static void DrawDropShadow(DrawingContext drawingContext, Geometry geometry, double offsetX, double offsetY) => DrawShadow(drawingContext, geometry, offsetX, offsetY);

		public static void DrawDropShadow(DrawingContext drawingContext, Geometry geometry, double offsetX, double offsetY, double angle, Transform transform) => DrawShadow(drawingContext, geometry, offsetX, offsetY, angle, transform);

		public static void DrawGeometryShadow(DrawingContext drawingContext, Geometry geometry, double offsetX, double offsetY, double angle) => DrawShadow(drawingContext, geometry, offsetX, offsetY, angle);

		public static void DrawGeometryShadow(DrawingContext drawingContext, Geometry geometry, double offsetX, double offsetY, double angle, Transform transform) => DrawShadow(drawingContext, geometry, offsetX, offsetY, angle, transform);

		public static void Create(DrawingContext drawingContext, Geometry geometry, double offsetX, double offsetY, double angle, Transform transform) => DrawShadow(drawingContext, geometry, offsetX, offsetY, angle, transform);

		public static void Draw(DrawingContext drawingContext, Geometry geometry, double offsetX, double offsetY, double angle) => DrawShadow(drawingContext, geometry, offsetX, offsetY, angle);

		public static void Render(DrawingContext drawingContext, Geometry geometry, double offsetX, double offsetY) => DrawShadow(drawingContext, geometry, offsetX, offsetY);

		public static void a(DrawingContext drawingContext, Geometry geometry, double offsetX, double offsetY, double angle) => DrawShadow(drawingContext, geometry, offsetX, offsetY, angle);
	}
}
