/*
 * Renders a translucent glass overlay for a circular gauge in one of four shapes, chosen once at
 * construction. OnRender centers the drawing in the element and sizes it from the Radius unit,
 * resolved against half the smaller of the actual width and height. It paints a dark edge band and
 * a faint radial-gradient fill over the chosen shape. For those same four shapes it then stacks
 * three white gradient arcs on top as highlights. The element is excluded from hit testing for the
 * whole type.
 */
using System;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	internal class CircularGlassEffect : GaugeElement {
		#region Member Variables
		/// <summary>
		/// Set only by the constructor; None makes OnRender skip all drawing.
		/// </summary>
		private CircularGlassType circularGlassType = CircularGlassType.None;
		#endregion

		#region Constructor
		internal CircularGlassEffect(CircularGlassType circularGlassType) {
			this.circularGlassType = circularGlassType;
		}
		static CircularGlassEffect() {
			// Overriding the default to false for this type lets mouse input fall through the
			// overlay to the gauge elements beneath it.
			IsHitTestVisibleProperty.OverrideMetadata(typeof(CircularGlassEffect), new FrameworkPropertyMetadata(false));
		}
		#endregion

		/// <summary>
		/// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
		///  The rendering instructions for this element are not used directly when this method is invoked, and are 
		/// instead preserved for later asynchronous use by layout and drawing.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
		protected override void OnRender(DrawingContext drawingContext) {
			// The check runs before the None test, so a null context throws even when nothing
			// would be drawn.
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");

			CircularGlassType type = this.circularGlassType;
			if (type == CircularGlassType.None)
				return;

			// For a 200 by 100 element the center is (100, 50).
			Point contentLocation = new Point(this.ActualWidth / 2, this.ActualHeight / 2);

			// The unit is resolved against half the smaller dimension, so for 200 by 100 the
			// reference length is 50 and the glass always fits inside the element.
			double radius = this.Radius.GetPixels(Math.Min(this.ActualWidth / 2, this.ActualHeight / 2));

			RadialGradientBrush brush = new RadialGradientBrush();
			brush.GradientOrigin = new Point(0.704, 0.2);
			brush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 0, 0, 0), 0.942));
			brush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 248, 248), 0.000));
			brush.Opacity = 0.3;
			// Freezing makes the brush unmodifiable and cheaper to render; CanFreeze is checked
			// because Freeze throws on a brush that cannot be frozen.
			if (brush.CanFreeze)
				brush.Freeze();

			// A negative Rect.Inflate shrinks every side. With radius 100 this is -5, so the inner
			// rectangle goes from 200 to 190 wide. Only the CircularGear branch uses it.
			double inflateValue = -radius * 0.05;

			if (type == CircularGlassType.Circular) {
				SolidColorBrush overlayBrush;
				Geometry overlayGeometry;
				overlayBrush = new SolidColorBrush(Colors.Black);
				overlayBrush.Opacity = 0.75;
				if (overlayBrush.CanFreeze)
					overlayBrush.Freeze();
				overlayGeometry = GeometryBuilder.Build(new RingSectorShape(contentLocation, radius, radius * 0.05, 0, 360));
				drawingContext.DrawGeometry(overlayBrush, null, overlayGeometry);

				overlayGeometry = new EllipseGeometry(contentLocation, radius, radius);
				drawingContext.DrawGeometry(brush, null, overlayGeometry);
			}
			else if (type == CircularGlassType.CircularGear) {
				var outer = new Rect(contentLocation.X - radius, contentLocation.Y - radius, radius * 2, radius * 2);
				var inner = new Rect(contentLocation.X - radius, contentLocation.Y - radius, radius * 2, radius * 2);
				inner.Inflate(inflateValue, inflateValue);

				SolidColorBrush overlayBrush;
				Geometry overlayGeometry;
				overlayBrush = new SolidColorBrush(Colors.Black);
				overlayBrush.Opacity = 0.75;
				if (overlayBrush.CanFreeze)
					overlayBrush.Freeze();
				// Excluding the inner gear outline from the outer one leaves only the band between
				// them, so the 0.75-opacity black covers the rim and not the glass fill drawn
				// next.
				overlayGeometry = Geometry.Combine(GeometryBuilder.Build(new SegmentedRing(outer, 5, 12)), GeometryBuilder.Build(new SegmentedRing(inner, 5, 12)), GeometryCombineMode.Exclude, null);
				drawingContext.DrawGeometry(overlayBrush, null, overlayGeometry);

				overlayGeometry = GeometryBuilder.Build(new SegmentedRing(inner, 5, 12));
				drawingContext.DrawGeometry(brush, null, overlayGeometry);
			}
			else if (type == CircularGlassType.Fan) {
				// With radius 130, thickness is 10 and contentWidth is 124, so the dark band below
				// spans from 117.8 out to 124.
				double thickness = radius / 13;
				double contentWidth = radius - thickness * 0.6;

				SolidColorBrush overlayBrush;
				Geometry overlayGeometry;
				overlayBrush = new SolidColorBrush(Colors.Black);
				overlayBrush.Opacity = 0.75;
				if (overlayBrush.CanFreeze)
					overlayBrush.Freeze();
				// Subtracting the outline at 95 percent of contentWidth keeps the dark brush to a
				// thin edge band.
				overlayGeometry = Geometry.Combine(GeometryBuilder.Build(new SectorIndicator(contentLocation, contentWidth)), GeometryBuilder.Build(new SectorIndicator(contentLocation, contentWidth * 0.95)), GeometryCombineMode.Exclude, null);
				drawingContext.DrawGeometry(overlayBrush, null, overlayGeometry);

				overlayGeometry = GeometryBuilder.Build(new SectorIndicator(contentLocation, contentWidth));
				drawingContext.DrawGeometry(brush, null, overlayGeometry);
			}
			else if (type == CircularGlassType.Semicircular) {
				SolidColorBrush overlayBrush;
				Geometry overlayGeometry;
				overlayBrush = new SolidColorBrush(Colors.Black);
				overlayBrush.Opacity = 0.75;
				if (overlayBrush.CanFreeze)
					overlayBrush.Freeze();
				// The same outer-minus-95-percent exclusion as the fan, here applied to the arc
				// outline at the full radius.
				overlayGeometry = Geometry.Combine(GeometryBuilder.Build(new ArcIndicator(contentLocation, radius)), GeometryBuilder.Build(new ArcIndicator(contentLocation, radius * 0.95)), GeometryCombineMode.Exclude, null);
				drawingContext.DrawGeometry(overlayBrush, null, overlayGeometry);

				overlayGeometry = GeometryBuilder.Build(new ArcIndicator(contentLocation, radius));
				drawingContext.DrawGeometry(brush, null, overlayGeometry);
			}

			// Repeats the four drawing types, so highlights appear exactly when a shape was drawn.
			// Any other value skips both stages.
			if (type == CircularGlassType.Circular || type == CircularGlassType.CircularGear || type == CircularGlassType.Fan || type == CircularGlassType.Semicircular) {
				Geometry geometry;

				// The three highlight brushes each come from Lighten applied to white with rising
				// amounts: 0 to 0.5, 0.5 to 0.7, then 0.7 to 0.9. All three use 0.3 opacity and
				// are drawn in that order, so each later arc lies on top of the earlier ones.
				Brush brushAlt = LinearGradientBrushExtension.CreateBrush(
					ColorHelper.Lighten(Colors.White, 0f),
					ColorHelper.Lighten(Colors.White, 0.5f),
					(LinearGradientType)3);
				brushAlt.Opacity = 0.3;
				if (brushAlt.CanFreeze)
					brushAlt.Freeze();

				geometry = GeometryBuilder.Build(new ArcDescriptor(contentLocation, radius * 0.9, radius * 0.82, radius * 0.9, radius * 0.85, 293, 15));
				drawingContext.DrawGeometry(brushAlt, null, geometry);

				Brush drawingBrushAlt = LinearGradientBrushExtension.CreateBrush(
					ColorHelper.Lighten(Colors.White, 0.5f),
					ColorHelper.Lighten(Colors.White, 0.7f),
					(LinearGradientType)5);
				drawingBrushAlt.Opacity = 0.3;
				if (drawingBrushAlt.CanFreeze)
					drawingBrushAlt.Freeze();

				geometry = GeometryBuilder.Build(new ArcDescriptor(contentLocation, radius * 0.9, radius * 0.85, radius * 0.9, radius * 0.85, 310, 5));
				drawingContext.DrawGeometry(drawingBrushAlt, null, geometry);

				Brush drawingBrush = LinearGradientBrushExtension.CreateBrush(
					ColorHelper.Lighten(Colors.White, 0.7f),
					ColorHelper.Lighten(Colors.White, 0.9f), 
					(LinearGradientType)5);
				drawingBrush.Opacity = 0.3;
				if (drawingBrush.CanFreeze)
					drawingBrush.Freeze();

				geometry = GeometryBuilder.Build(new ArcDescriptor(contentLocation, radius * 0.9, radius * 0.87, radius * 0.9, radius * 0.87, 318, 3));
				drawingContext.DrawGeometry(drawingBrush, null, geometry);
			}

			// Base rendering runs after the glass, and it also runs for None through that branch's
			// early return.
			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Reads CircularGaugeBase.RadiusProperty from this element's own value store, as a Unit
		/// that OnRender converts to pixels.
		/// </summary>
		protected Unit Radius {
			get { return (Unit)this.GetValue(CircularGaugeBase.RadiusProperty); }
		}
	}
}
