/*
 * Draws a glass overlay on the element's own rectangle in one of several outline styles fixed at
 * construction. OnRender fills a dark rim between the full bounds and a slightly inset copy,
 * paints a translucent vertical gradient over the whole shape, then adds two thin diagonal
 * highlight stripes near the top-right corner. The None style draws nothing.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

/// <summary>
/// Represents an effect used to create glass-like effect over a rectangle.
/// </summary>
internal class RectangularGlassEffect : GaugeElement
{
	private RectangularGlassType glassType = RectangularGlassType.None;

	static RectangularGlassEffect()
	{
		// The overlay is not hit-testable by default, so it does not take mouse input meant for
		// elements beneath it.
		UIElement.IsHitTestVisibleProperty.OverrideMetadata(typeof(RectangularGlassEffect), new FrameworkPropertyMetadata(false));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:QuaneniaSoftware.Windows.Controls.Gauge.Primitives.RectangularGlassEffect" /> class.
	/// </summary>
	/// <param name="rectangularGlassType">The type of glass effect to render.</param>
	internal RectangularGlassEffect(RectangularGlassType rectangularGlassType)
	{
		glassType = rectangularGlassType;
	}

	/// <summary>
	/// When overridden in a derived class, participates in rendering operations that are directed by the layout system. The rendering instructions for this element are not used directly when this method is invoked, and are instead preserved for later asynchronous use by layout and drawing.
	/// </summary>
	/// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
	protected override void OnRender(DrawingContext drawingContext)
	{
		if (drawingContext == null)
		{
			throw new ArgumentNullException(global::Module.DecodeString("", 12));
		}
		if (glassType == RectangularGlassType.None)
		{
			return;
		}

		Geometry geometry = null;
		Rect bounds = new Rect(default(Point), new Size(ActualWidth, ActualHeight));
		// Corner size is 20 percent of the shorter side but never below 2, and the rounded styles
		// use 40 percent of it as radius. Example: 100 by 40 gives 8, so a radius of 3.2.
		double cornerSize = Math.Max(Math.Min(ActualWidth, ActualHeight) * 0.2, 2.0);
		// The gradient runs top to bottom, black at both ends and white at 0.284, and the brush is
		// drawn at 30 percent opacity; a frozen brush needs no change tracking.
		LinearGradientBrush glassBrush = new LinearGradientBrush();
		glassBrush.StartPoint = new Point(0.5, 0.0);
		glassBrush.EndPoint = new Point(0.5, 1.0);
		glassBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 0, 0, 0), 1.0));
		glassBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 0.284));
		glassBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 0, 0, 0), 0.0));
		glassBrush.Opacity = 0.3;
		if (glassBrush.CanFreeze)
		{
			glassBrush.Freeze();
		}

		Rect innerBounds = new Rect(default(Point), new Size(ActualWidth, ActualHeight));
		// The inset rectangle shrinks by 2 percent of the shorter side on every edge; 100 by 40
		// gives 0.8, so 98.4 by 38.4 at (0.8, 0.8).
		double rimWidth = Math.Min(ActualWidth, ActualHeight) * 0.02;
		innerBounds.Inflate(-rimWidth, -rimWidth);
		switch (glassType)
		{
		case RectangularGlassType.ClippedRectangle:
		{
			double radius = cornerSize * 0.4;
			SolidColorBrush rimBrush = new SolidColorBrush(Colors.Black);
			rimBrush.Opacity = 0.75;
			if (rimBrush.CanFreeze)
			{
				rimBrush.Freeze();
			}
			// Excluding the inset shape from the full shape leaves only the rim band, drawn in 75
			// percent black; the glass fill is then drawn over the whole bounds, rim included.
			// ClippedRectangle builds both shapes through RoundedRectangleShape instead of
			// RectangleGeometry.
			PathGeometry rim = Geometry.Combine(global::GeometryBuilder.Build(new global::RoundedRectangleShape(bounds, radius, radius, true)), global::GeometryBuilder.Build(new global::RoundedRectangleShape(innerBounds, radius, radius, true)), GeometryCombineMode.Exclude, null);
			drawingContext.DrawGeometry(rimBrush, null, rim);
			geometry = global::GeometryBuilder.Build(new global::RoundedRectangleShape(bounds, radius, radius, true));
			drawingContext.DrawGeometry(glassBrush, null, geometry);
			break;
		}
		case RectangularGlassType.Rectangle:
		{
			SolidColorBrush rimBrush = new SolidColorBrush(Colors.Black);
			rimBrush.Opacity = 0.75;
			if (rimBrush.CanFreeze)
			{
				rimBrush.Freeze();
			}
			PathGeometry rim = Geometry.Combine(new RectangleGeometry(bounds), new RectangleGeometry(innerBounds), GeometryCombineMode.Exclude, null);
			drawingContext.DrawGeometry(rimBrush, null, rim);
			geometry = new RectangleGeometry(bounds);
			drawingContext.DrawGeometry(glassBrush, null, geometry);
			break;
		}
		case RectangularGlassType.RoundedRectangle:
		{
			double radius = cornerSize * 0.4;
			SolidColorBrush rimBrush = new SolidColorBrush(Colors.Black);
			rimBrush.Opacity = 0.75;
			if (rimBrush.CanFreeze)
			{
				rimBrush.Freeze();
			}
			PathGeometry rim = Geometry.Combine(new RectangleGeometry(bounds, radius, radius), new RectangleGeometry(innerBounds, radius, radius), GeometryCombineMode.Exclude, null);
			drawingContext.DrawGeometry(rimBrush, null, rim);
			geometry = new RectangleGeometry(bounds, radius, radius);
			drawingContext.DrawGeometry(glassBrush, null, geometry);
			break;
		}
		case RectangularGlassType.RoundedSideRectangle:
		{
			// Half the shorter side as corner radius makes the short ends fully semicircular.
			double radius = Math.Min(bounds.Height, bounds.Width) / 2.0;
			SolidColorBrush rimBrush = new SolidColorBrush(Colors.Black);
			rimBrush.Opacity = 0.75;
			if (rimBrush.CanFreeze)
			{
				rimBrush.Freeze();
			}
			PathGeometry rim = Geometry.Combine(new RectangleGeometry(bounds, radius, radius), new RectangleGeometry(innerBounds, radius, radius), GeometryCombineMode.Exclude, null);
			drawingContext.DrawGeometry(rimBrush, null, rim);
			geometry = new RectangleGeometry(bounds, radius, radius);
			drawingContext.DrawGeometry(glassBrush, null, geometry);
			break;
		}
		}

		// The highlight offset is this share of the shorter side: 25 percent, or 40 percent for
		// RoundedSideRectangle.
		double highlightRatio = 0.25;
		if (glassType == RectangularGlassType.RoundedSideRectangle)
		{
			highlightRatio = 0.4;
		}

		double thickness = 0.0;
		double startX = 0.0;
		double startY = 0.0;
		// Both branches scale the offset by the shorter side and the stripe thickness by the
		// longer side, so startX lies the offset left of the right edge and startY the same offset
		// below the top; a square takes the else branch.
		if (bounds.Height > bounds.Width)
		{
			startX = bounds.Right - bounds.Width * highlightRatio;
			startY = bounds.Top + bounds.Height * highlightRatio * bounds.Width / bounds.Height;
			thickness = bounds.Height * 0.0125;
		}
		else
		{
			startX = bounds.Right - bounds.Width * highlightRatio * bounds.Height / bounds.Width;
			startY = bounds.Top + bounds.Height * highlightRatio;
			thickness = bounds.Width * 0.0125;
		}

		double doubleThickness = 2.0 * thickness;
		double baseY = bounds.Top + doubleThickness;
		double rightX = bounds.Right - doubleThickness;

		// Each stripe is a thin quadrilateral from the top edge to the right edge, both inset by
		// two thicknesses. Example: 200 by 100 with ratio 0.25 gives thickness 2.5 and the points
		// (175,5), (195,25), (195,27.5), (172.5,5); the second stripe lies two thicknesses farther
		// from the corner, from (170,5) to (195,30).
		PathFigure firstStripe = new PathFigure();
		firstStripe.StartPoint = new Point(startX, baseY);
		firstStripe.Segments.Add(new LineSegment(new Point(rightX, startY), true));
		firstStripe.Segments.Add(new LineSegment(new Point(rightX, startY + thickness), true));
		firstStripe.Segments.Add(new LineSegment(new Point(startX - thickness, baseY), true));
		firstStripe.Segments.Add(new LineSegment(firstStripe.StartPoint, true));
		firstStripe.IsClosed = true;

		PathFigure secondStripe = new PathFigure();
		secondStripe.StartPoint = new Point(startX - doubleThickness, baseY);
		secondStripe.Segments.Add(new LineSegment(new Point(rightX, startY + doubleThickness), true));
		secondStripe.Segments.Add(new LineSegment(new Point(rightX, startY + doubleThickness + thickness), true));
		secondStripe.Segments.Add(new LineSegment(new Point(startX - doubleThickness - thickness, baseY), true));
		secondStripe.Segments.Add(new LineSegment(secondStripe.StartPoint, true));
		secondStripe.IsClosed = true;

		// One frozen brush at half opacity paints both stripes.
		Brush stripeBrush = QuaneniaSoftware.Windows.Media.LinearGradientBrushExtension.CreateBrush(ColorHelper.ShadeColor(Colors.White, 0f), ColorHelper.ShadeColor(Colors.White, 0.5f), (QuaneniaSoftware.Windows.Media.LinearGradientType)3);
		stripeBrush.Opacity = 0.5;
		if (stripeBrush.CanFreeze)
		{
			stripeBrush.Freeze();
		}

		PathGeometry firstGeometry = new PathGeometry();
		firstGeometry.Figures.Add(firstStripe);
		drawingContext.DrawGeometry(stripeBrush, null, firstGeometry);
		PathGeometry secondGeometry = new PathGeometry();
		secondGeometry.Figures.Add(secondStripe);
		drawingContext.DrawGeometry(stripeBrush, null, secondGeometry);

		base.OnRender(drawingContext);
	}
}
