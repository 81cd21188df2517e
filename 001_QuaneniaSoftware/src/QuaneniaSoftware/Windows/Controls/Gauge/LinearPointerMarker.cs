/*
 * Draws one pointer marker for a linear gauge. OnRender first works out a rectangle for the marker
 * from the pointer's value offset, the orientation, the scale placement and the pointer ascent and
 * extent. It then builds a geometry in that rectangle for the chosen marker type, or uses the
 * custom geometry or image. Last, it draws the result with an optional border pen and drop shadow.
 * The geometry, image and marker-type properties are shared with the circular pointer types
 * through AddOwner, and the static constructor sets this type's default pointer size.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Represents a marker for a <see cref="LinearPointerWidget"/>.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public class LinearPointerMarker : LinearPointerBase
	{

		/// <summary>
		/// Identifies the <see cref="Geometry"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty GeometryProperty = CircularPointerNeedle.GeometryProperty.AddOwner(typeof(LinearPointerMarker));

		/// <summary>
		/// Identifies the <see cref="ImageSource"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageSourceProperty = CircularPointerNeedle.ImageSourceProperty.AddOwner(typeof(LinearPointerMarker));

		/// <summary>
		/// Identifies the <see cref="MarkerType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty MarkerTypeProperty = CircularPointerMarker.MarkerTypeProperty.AddOwner(typeof(LinearPointerMarker), new FrameworkPropertyMetadata(PointerMarkerType.Diamond, FrameworkPropertyMetadataOptions.AffectsRender));


		/// <summary>
		/// Initializes the <see cref="LinearPointerMarker"/> class.
		/// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static LinearPointerMarker() {
			// By default the marker is 20 px in ascent and 10 px in extent. In horizontal
			// orientation ascent becomes the marker's height and extent its width, and vertical
			// orientation swaps them.
			PointerBase.PointerAscentProperty.OverrideMetadata(typeof(LinearPointerMarker), new FrameworkPropertyMetadata(Unit.Pixel(20), FrameworkPropertyMetadataOptions.AffectsRender));
			PointerBase.PointerExtentProperty.OverrideMetadata(typeof(LinearPointerMarker), new FrameworkPropertyMetadata(Unit.Pixel(10), FrameworkPropertyMetadataOptions.AffectsRender));
		}

		/// <summary>
		/// Gets or sets a <see cref="Geometry"/> that will render the pointer when <see cref="MarkerType"/> 
		/// is equal to <see cref="PointerMarkerType.CustomGeometry"/>.
		/// </summary>
		/// <returns>The geometry to render.</returns>
		public Geometry Geometry
		{
			get { return (Geometry)GetValue(GeometryProperty); }
			set { SetValue(GeometryProperty, value); }
		}

		/// <summary>
		/// Gets or sets an <see cref="ImageSource"/> that will render the pointer when <see cref="MarkerType"/> 
		/// is equal to <see cref="PointerMarkerType.CustomImage"/>.
		/// </summary>
		/// <returns>The image source to render.</returns>
		public ImageSource ImageSource
		{
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}

		/// <summary>
		/// Gets or sets the marker type which is used to render the pointer.
		/// </summary>
		/// <returns>A <see cref="PointerMarkerType"/> value indicating the pointer type.</returns>
		public PointerMarkerType MarkerType
		{
			get { return (PointerMarkerType)GetValue(MarkerTypeProperty); }
			set { SetValue(MarkerTypeProperty, value); }
		}

		/// <summary>
		/// Renders the content.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		protected override void OnRender(DrawingContext drawingContext) {
			if (null != drawingContext) {
				// ValueExtent is read as a pixel distance along the scale bar, measured from the
				// bar's starting end.
				double value = this.ValueExtent;
				// The layout assumes the scale bar is centered in the control, so every position
				// is measured from this center.
				Point center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
				Geometry geometry = null;
				ImageSource image = null;
				Pen pen = null;
				var placement = this.ScalePlacement;
				Rect bounds = new Rect();
				// This is passed to the sword and triangle shapes. It keeps this default unless a
				// placement case below sets it.
				GaugePosition position = GaugePosition.Right;

				double height, width, scaleBarExtent, scaleBarAscent, scaleOffset;
				// Use switch for break-ability
				switch (Orientation) {
					case Orientation.Horizontal:
                        scaleBarExtent = this.ScaleBarExtent;
                        scaleBarAscent = this.ScaleBarAscent;
						height = this.PointerAscent.GetPixels(this.ActualHeight);
                        width = this.PointerExtent.GetPixels(this.ActualWidth);
						// Worked example: ActualWidth 200 gives center.X 100, with scaleBarExtent
						// 160, width 10 and value 40. X = 100 - 80 - 5 + 40 = 55, so the marker's
						// center sits at 60, which is the bar's left end (20) plus 40.
						bounds.X = center.X - scaleBarExtent / 2 - width / 2 + value;
						bounds.Width = width;
						bounds.Height = height;
                        // The offset is resolved against the axis across the bar: height when
                        // horizontal, width when vertical.
                        scaleOffset = this.ScaleOffset.GetPixels(this.ActualHeight);
                        switch (placement) {
                            case ScalePlacement.Inside:
                                // Inside puts the marker's top edge scaleOffset pixels below the
                                // bar's bottom edge, since WPF Y grows downward.
                                bounds.Y = center.Y + scaleBarAscent / 2 + scaleOffset;
								position = GaugePosition.Top;
								break;
                            case ScalePlacement.Outside:
                                // Outside puts the marker's bottom edge scaleOffset pixels above
                                // the bar's top edge.
                                bounds.Y = center.Y - scaleBarAscent / 2 - height - scaleOffset;
								position = GaugePosition.Bottom;
								break;
                            case ScalePlacement.Overlay:
                                // Overlay centers the marker on the bar's midline, then moves it
                                // up by scaleOffset.
                                bounds.Y = center.Y - height / 2 - scaleOffset;
								position = GaugePosition.Top;
                                break;
                        }
						break;

					case Orientation.Vertical:
                        scaleBarExtent = this.ScaleBarExtent;
                        scaleBarAscent = this.ScaleBarAscent;
						height = this.PointerExtent.GetPixels(this.ActualHeight);
						width = this.PointerAscent.GetPixels(this.ActualWidth);
						// The value is subtracted, so it runs upward from the bar's bottom end.
						// Example: ActualHeight 200, extent 160, height 10 and value 40 give Y =
						// 100 + 80 - 5 - 40 = 135, a center at 140, which is 40 above the bar
						// bottom at 180.
						bounds.Y = center.Y + scaleBarExtent / 2 - height / 2 - value;
						bounds.Width = width;
						bounds.Height = height;
						scaleOffset = this.ScaleOffset.GetPixels(this.ActualWidth);
                        switch (placement) {
                            case ScalePlacement.Inside:
                                // Inside puts the marker to the left of the bar, scaleOffset
                                // pixels away from its left edge.
                                bounds.X = center.X - scaleBarAscent / 2 - width - scaleOffset;
								position = GaugePosition.Right;
								break;
                            case ScalePlacement.Outside:
                                // Outside puts the marker scaleOffset pixels to the right of the
                                // bar's right edge.
                                bounds.X = center.X + scaleBarAscent / 2 + scaleOffset;
								position = GaugePosition.Left;
								break;
                            case ScalePlacement.Overlay:
                                // Overlay centers the marker on the bar, then moves it right by
                                // scaleOffset.
                                bounds.X = center.X - width / 2 + scaleOffset;
								position = GaugePosition.Right;
                                break;
                        }
						break;
				}

				// The custom-geometry transform and the custom-image placement are both centered
				// on this point.
				Point markerCenter = new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
				// A pen is built only when there is a brush and a nonzero width. Otherwise pen
				// stays null and DrawGeometry fills the shape with no outline.
				if ((null != this.BorderBrush) && (0 != this.BorderWidth)) {
					pen = new Pen();
					pen.Brush = this.BorderBrush;
					pen.DashStyle = this.BorderDashStyle;
					pen.Thickness = this.BorderWidth;
				}

				Transform geometryTransform = null;
                PointerMarkerType markerType = this.MarkerType;

				switch (markerType) {
					case PointerMarkerType.Circle:
						// The circle takes the smaller side and sits at the left edge, centered
						// vertically. A 10×20 box gives a 10 px circle from Top+5 to Top+15.
						double circleSize = Math.Min(bounds.Width, bounds.Height);
						geometry = new EllipseGeometry(new Rect(bounds.Left, (bounds.Top + bounds.Height / 2) - circleSize / 2, circleSize, circleSize));
						break;

					case PointerMarkerType.Diamond:
						geometry = GeometryBuilder.Build(new DiamondShape(bounds));
						break;

					case PointerMarkerType.DoubleCircleBar:
						// Horizontal layout, for a 10×20 box: size is 10, the first circle covers
						// Top to Top+10, and a bar one third of size wide (inset one third) runs
						// from Top+10 to Bottom. The second circle starts at Bottom, so it lies
						// past the box.
						double doubleCircleBarSize = Math.Min(bounds.Width, bounds.Height);
						GeometryGroup doubleCircleBar = new GeometryGroup();
						switch (this.Orientation) {
							case Orientation.Horizontal:
								doubleCircleBar.Children.Add(new EllipseGeometry(new Rect(new Point(bounds.Left, bounds.Top), new Size(doubleCircleBarSize, doubleCircleBarSize))));
								doubleCircleBar.Children.Add(new RectangleGeometry(new Rect(new Point(bounds.Left + doubleCircleBarSize / 3, bounds.Top + doubleCircleBarSize), new Size(doubleCircleBarSize / 3, bounds.Height - doubleCircleBarSize))));
								doubleCircleBar.Children.Add(new EllipseGeometry(new Rect(new Point(bounds.Left, bounds.Bottom), new Size(doubleCircleBarSize, doubleCircleBarSize))));
								break;

							case Orientation.Vertical:
								// The vertical layout is the same along X: circle, then a thin bar
								// up to Right, then a circle starting at Right.
								doubleCircleBar.Children.Add(new EllipseGeometry(new Rect(new Point(bounds.Left, bounds.Top), new Size(doubleCircleBarSize, doubleCircleBarSize))));
								doubleCircleBar.Children.Add(new RectangleGeometry(new Rect(new Point(bounds.Left + doubleCircleBarSize, bounds.Top + doubleCircleBarSize / 3), new Size(bounds.Width - doubleCircleBarSize, doubleCircleBarSize / 3))));
								doubleCircleBar.Children.Add(new EllipseGeometry(new Rect(new Point(bounds.Left + bounds.Width, bounds.Top), new Size(doubleCircleBarSize, doubleCircleBarSize))));
								break;
						}
						geometry = doubleCircleBar;
						break;

					case PointerMarkerType.DoubleTriangleBar:
						// This follows the DoubleCircleBar layout, with blunt triangles in place
						// of the circles and each end triangle given its own GaugePosition.
						double doubleTriangleBarSize = Math.Min(bounds.Width, bounds.Height);
						GeometryGroup doubleTriangleBar = new GeometryGroup();
						switch (this.Orientation) {
							case Orientation.Horizontal:
								doubleTriangleBar.Children.Add(GeometryBuilder.Build(new TriangleShape(new Rect(new Point(bounds.Left, bounds.Top), new Size(doubleTriangleBarSize, doubleTriangleBarSize)), ShapeSharpness.Blunt, GaugePosition.Bottom)));
								doubleTriangleBar.Children.Add(new RectangleGeometry(new Rect(new Point(bounds.Left + doubleTriangleBarSize / 3, bounds.Top + doubleTriangleBarSize), new Size(doubleTriangleBarSize / 3, bounds.Height - doubleTriangleBarSize))));
								doubleTriangleBar.Children.Add(GeometryBuilder.Build(new TriangleShape(new Rect(new Point(bounds.Left, bounds.Bottom), new Size(doubleTriangleBarSize, doubleTriangleBarSize)), ShapeSharpness.Blunt, GaugePosition.Top)));
								break;

							case Orientation.Vertical:
								doubleTriangleBar.Children.Add(GeometryBuilder.Build(new TriangleShape(new Rect(new Point(bounds.Left, bounds.Top), new Size(doubleTriangleBarSize, doubleTriangleBarSize)), ShapeSharpness.Blunt, GaugePosition.Right)));
								doubleTriangleBar.Children.Add(new RectangleGeometry(new Rect(new Point(bounds.Left + doubleTriangleBarSize, bounds.Top + doubleTriangleBarSize / 3), new Size(bounds.Width - doubleTriangleBarSize, doubleTriangleBarSize / 3))));
								doubleTriangleBar.Children.Add(GeometryBuilder.Build(new TriangleShape(new Rect(new Point(bounds.Left + bounds.Width, bounds.Top), new Size(doubleTriangleBarSize, doubleTriangleBarSize)), ShapeSharpness.Blunt, GaugePosition.Left)));
								break;
						}

						geometry = doubleTriangleBar;
						break;

					case PointerMarkerType.DoubleRectangleBar:
						// This follows the DoubleCircleBar layout, with squares of the smaller
						// side as the ends.
						double doubleRectangleBarSize = Math.Min(bounds.Width, bounds.Height);
						GeometryGroup doubleRectangleBar = new GeometryGroup();
						switch (this.Orientation) {
							case Orientation.Horizontal:
								doubleRectangleBar.Children.Add(new RectangleGeometry(new Rect(new Point(bounds.Left, bounds.Top), new Size(doubleRectangleBarSize, doubleRectangleBarSize))));
								doubleRectangleBar.Children.Add(new RectangleGeometry(new Rect(new Point(bounds.Left + doubleRectangleBarSize / 3, bounds.Top + doubleRectangleBarSize), new Size(doubleRectangleBarSize / 3, bounds.Height - doubleRectangleBarSize))));
								doubleRectangleBar.Children.Add(new RectangleGeometry(new Rect(new Point(bounds.Left, bounds.Bottom), new Size(doubleRectangleBarSize, doubleRectangleBarSize))));
								break;

							case Orientation.Vertical:
								doubleRectangleBar.Children.Add(new RectangleGeometry(new Rect(new Point(bounds.Left, bounds.Top), new Size(doubleRectangleBarSize, doubleRectangleBarSize))));
								doubleRectangleBar.Children.Add(new RectangleGeometry(new Rect(new Point(bounds.Left + doubleRectangleBarSize, bounds.Top + doubleRectangleBarSize / 3), new Size(bounds.Width - doubleRectangleBarSize, doubleRectangleBarSize / 3))));
								doubleRectangleBar.Children.Add(new RectangleGeometry(new Rect(new Point(bounds.Left + bounds.Width, bounds.Top), new Size(doubleRectangleBarSize, doubleRectangleBarSize))));
								break;
						}
						geometry = doubleRectangleBar;
						break;

					case PointerMarkerType.Ellipse:
						// Ellipse, Rectangle and Diamond fill the full bounds, so a non-square box
						// stretches them.
						geometry = new EllipseGeometry(bounds);
						break;

					case PointerMarkerType.Rectangle:
						geometry = new RectangleGeometry(bounds);
						break;

					case PointerMarkerType.RoundedRectangle:
						// The corners have a fixed 3 px radius that does not scale with the marker
						// size.
						geometry = new RectangleGeometry(bounds, 3, 3);
						break;

					case PointerMarkerType.SwordBlunt:
						// The sword and triangle shapes take the GaugePosition chosen by the scale
						// placement above.
						geometry = GeometryBuilder.Build(new SwordShape(bounds, ShapeSharpness.Blunt, position));
						break;

					case PointerMarkerType.SwordSharp:
						geometry = GeometryBuilder.Build(new SwordShape(bounds, ShapeSharpness.Sharp, position));
						break;

					case PointerMarkerType.TriangleBlunt:
						geometry = GeometryBuilder.Build(new TriangleShape(bounds, ShapeSharpness.Blunt, position));
						break;

					case PointerMarkerType.TriangleSharp:
						geometry = GeometryBuilder.Build(new TriangleShape(bounds, ShapeSharpness.Sharp, position));
						break;
                    case PointerMarkerType.CustomImage:
                        // geometry stays null here, so the drawing step below takes the image
                        // branch.
                        image = this.ImageSource;
                        break;
                    case PointerMarkerType.CustomGeometry:
                        geometry = this.Geometry;
						if (null != geometry) {
							// Center the custom geometry on the marker and scale it to the marker bounds
							Rect geometryBounds = geometry.Bounds;
							TransformGroup transformGroup = new TransformGroup();
							// The translate moves the geometry's bounds center onto markerCenter.
							// The scale is centered on markerCenter, so it resizes the shape in
							// place to the marker box. Example: bounds (0,0,4,2) in a 10×20 box
							// centered at (60,50) translates by (58,49), then scales by 2.5 and
							// 10.
							transformGroup.Children.Add(new TranslateTransform(markerCenter.X - (geometryBounds.Left + geometryBounds.Width / 2), markerCenter.Y - (geometryBounds.Top + geometryBounds.Height / 2)));
							transformGroup.Children.Add(new ScaleTransform(bounds.Width / geometryBounds.Width, bounds.Height / geometryBounds.Height, markerCenter.X, markerCenter.Y));
							geometryTransform = transformGroup;
						}
                        break;
				}

				// The transform is pushed only for custom geometry, and it is popped in the
				// finally block so the context's push/pop stack stays balanced even if drawing
				// throws.
				if (null != geometryTransform) {
					drawingContext.PushTransform(geometryTransform);
				}

				try {
					if (null != geometry) {
						if (this.HasDropShadow) {
							// The shadow is drawn before the geometry, so it lies beneath the
							// marker, offset 2 px right and down.
							ShadowHelper.Render(drawingContext, geometry, 2, 2);
						}

						// The marker is filled with Background and outlined with the optional pen.
						drawingContext.DrawGeometry(this.Background, pen, geometry);
					}
					else if (null != image) {
						// The image is drawn at its own Width and Height centered on the marker.
						// It is not scaled to the bounds, and no transform is applied to it.
						drawingContext.DrawDrawing(new ImageDrawing(image, new Rect(markerCenter.X - image.Width / 2, markerCenter.Y - image.Height / 2, image.Width, image.Height)));
					}
				}
				finally {
					if (null != geometryTransform) {
						drawingContext.Pop();
					}
				}
			}
			else {
				// A null context throws before the base renderer runs.
				throw new ArgumentNullException("drawingContext");
			}

			// The base rendering runs after the marker has been drawn.
			base.OnRender(drawingContext);
		}

	}

}
