/*
 * Draws a gauge pointer as a marker shape that sits on the scale ring instead of reaching from the
 * center. The static constructor makes the Geometry and ImageSource properties shared with
 * CircularPointerNeedle and registers MarkerType. It also sets this type's defaults for ascent and
 * extent, and every property here affects rendering. OnRender rotates the drawing context about
 * the control's center by StartAngle plus ValueAngle. It then lays out an unrotated rectangle to
 * the right of center, chosen by ScalePlacement, builds a shape from MarkerType inside it, and
 * draws the optional shadow, the fill and border, or an image. Both transforms are popped before
 * the base rendering runs.
 */
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Represents a circular pointer that is a marker.
	/// </summary>
	[DesignTimeVisible(false)]
	public class CircularPointerMarker : CircularPointerBase {
		
		/// <summary>
		/// Identifies the <see cref="Geometry"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty GeometryProperty;
		
		/// <summary>
		/// Identifies the <see cref="ImageSource"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageSourceProperty;
		
		/// <summary>
		/// Identifies the <see cref="MarkerType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty MarkerTypeProperty;

		/// <summary>
		/// Initializes the <see cref="CircularPointerMarker"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static CircularPointerMarker() {
			// AddOwner reuses the needle's property identifiers rather than registering new ones,
			// so a single property serves both pointer types; this metadata gives a null default
			// and AffectsRender for this type.
			GeometryProperty = CircularPointerNeedle.GeometryProperty.AddOwner(typeof(CircularPointerMarker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
			ImageSourceProperty = CircularPointerNeedle.ImageSourceProperty.AddOwner(typeof(CircularPointerMarker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
			// The property name is read from a resource string, and the default shape is Diamond.
			MarkerTypeProperty = DependencyProperty.Register(ResourceHelper.GetResourceString(ResourceHelper.CircularPointerMarker_MarkerTypeProperty), typeof(PointerMarkerType), typeof(CircularPointerMarker), new FrameworkPropertyMetadata(PointerMarkerType.Diamond, FrameworkPropertyMetadataOptions.AffectsRender));
			// The ascent is the marker's size across the radius and the extent is its length along
			// the radius; OnRender turns both into pixels with GetPixels(Radius).
			PointerAscentProperty.OverrideMetadata(typeof(CircularPointerMarker), new FrameworkPropertyMetadata(Unit.Pixel(10), FrameworkPropertyMetadataOptions.AffectsRender));
			PointerExtentProperty.OverrideMetadata(typeof(CircularPointerMarker), new FrameworkPropertyMetadata(Unit.Pixel(20), FrameworkPropertyMetadataOptions.AffectsRender));
		}

		/// <summary>
		/// Gets or sets a geometry used for the stroke and/or fill rendering.
		/// </summary>
		/// <value>The <see cref="Geometry"/> to use for the stroke and/or fill rendering.</value>
		public Geometry Geometry {
			get { return (Geometry)this.GetValue(GeometryProperty); }
			set { this.SetValue(GeometryProperty, value); }
		}

		/// <summary>
		/// Gets or sets an image source used for the fill rendering.
		/// </summary>
		/// <value>An <see cref="ImageSource"/> to use for the fill rendering.</value>
		public ImageSource ImageSource {
			get { return (ImageSource)this.GetValue(ImageSourceProperty); }
			set { this.SetValue(ImageSourceProperty, value); }
		}

		/// <summary>
		/// Gets or sets the type of marker to use for rendering.
		/// </summary>
		/// <value>A <see cref="PointerMarkerType"/> representing the type of marker to use for rendering.</value>
		public PointerMarkerType MarkerType {
			get { return (PointerMarkerType)this.GetValue(MarkerTypeProperty); }
			set { this.SetValue(MarkerTypeProperty, value); }
		}

		/// <summary>
		/// Draws the content of a <see cref="T:System.Windows.UIElement"/> object during the render pass of a control.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException(nameof(drawingContext));

			// Compute the total rotation angle and center point
			double angle = this.ValueAngle + this.StartAngle;
			// The center of the control is both the pivot for the rotation and the origin for the
			// marker layout, which is done as if the pointer were at angle zero.
			var point = new Point(this.ActualWidth / 2, this.ActualHeight / 2);

			// Rotate the rendering to the center of the gauge
			drawingContext.PushTransform(new RotateTransform(angle, point.X, point.Y));
			// The try/finally pops the rotation even if building the geometry throws, which keeps
			// the drawing context's push/pop stack balanced.
			try {
				// Compute dimensions
				double ascent = this.PointerAscent.GetPixels(this.Radius);
				double extent = this.PointerExtent.GetPixels(this.Radius);
				Rect path = Rect.Empty;
				// Only Outside placement changes this from Center; it is passed to the sword and
				// triangle shapes.
				GaugePosition path2Position = GaugePosition.Center;
				double lineOffset = this.ScaleOffset.GetPixels(this.Radius);
				var scalePlacement = this.ScalePlacement;
				switch (scalePlacement) {
					case ScalePlacement.Inside:
						// Example: center (100,100), Radius 80, ScaleBarExtent 10, extent 20,
						// lineOffset 5, ascent 10 gives left 145 and top 95, size 20x10, so the
						// right edge is at 165, 5 px inside the bar's inner edge at 170.
						path = new Rect(point.X + this.Radius - this.ScaleBarExtent - extent - lineOffset, point.Y - ascent / 2, extent, ascent);
						break;
					case ScalePlacement.Outside:
						// Outside placement starts the marker lineOffset pixels beyond the radius,
						// so the marker lies entirely outside the ring.
						path = new Rect(point.X + this.Radius + lineOffset, point.Y - ascent / 2, extent, ascent);
						path2Position = GaugePosition.Outside;
						break;
					case ScalePlacement.Overlay:
						// Overlay centers the marker on the middle of the scale bar and then
						// shifts it outward by lineOffset; with the numbers above, the marker
						// center is at 180, which is the bar middle (175) plus 5.
						path = new Rect(point.X + this.Radius - this.ScaleBarExtent / 2 - extent / 2 + lineOffset, point.Y - ascent / 2, extent, ascent);
						break;
				}

				// Draw the border and geometry
				Pen borderPen = null;
				// A pen is created only when a brush is set and the width is nonzero; otherwise
				// DrawGeometry gets a null pen and only the fill is drawn.
				if ((this.BorderBrush != null) && (this.BorderWidth != 0d)) {
					borderPen = new Pen();
					borderPen.Brush = this.BorderBrush;
					borderPen.DashStyle = this.BorderDashStyle;
					borderPen.Thickness = this.BorderWidth;
				}

				var pathCenter = new Point(path.Left + path.Width / 2, path.Top + path.Height / 2);
				Geometry geometry = null;
				ImageSource imageSource = null;
				Transform geometryTransform = null;
				switch (this.MarkerType) {
					case PointerMarkerType.Circle:
						// The circle uses the smaller side of the rectangle as its diameter and is
						// centered in it, so it never exceeds the marker's ascent or extent.
						double circleDiameter = Math.Min(path.Width, path.Height);
						geometry = new EllipseGeometry(new Rect(new Point(path.Left + (path.Width / 2) - (circleDiameter / 2), path.Top + (path.Height / 2) - (circleDiameter / 2)), new Size(circleDiameter, circleDiameter)));
						break;
					case PointerMarkerType.CustomGeometry:
						geometry = this.Geometry;
						if (geometry != null) {
							// Center the custom geometry on the marker bounds and scale it to fit
							Rect bounds = geometry.Bounds;
							var transformGroup = new TransformGroup();
							transformGroup.Children.Add(new TranslateTransform(pathCenter.X - (bounds.Left + bounds.Width / 2), pathCenter.Y - (bounds.Top + bounds.Height / 2)));
							transformGroup.Children.Add(new ScaleTransform(extent / bounds.Width, ascent / bounds.Height, pathCenter.X, pathCenter.Y));
							// The transform is pushed on the drawing context rather than applied
							// to the geometry, so the shadow is drawn under the same transform.
							geometryTransform = transformGroup;
						}
						break;
					case PointerMarkerType.CustomImage:
						// The image is drawn at its own width and height, centered on pathCenter,
						// not scaled to the marker rectangle.
						imageSource = this.ImageSource;
						break;
					case PointerMarkerType.Diamond:
						geometry = GeometryBuilder.Build(new DiamondShape(path));
						break;
					case PointerMarkerType.Ellipse:
						geometry = new EllipseGeometry(path);
						break;
					case PointerMarkerType.Rectangle:
						geometry = new RectangleGeometry(path);
						break;
					case PointerMarkerType.RoundedRectangle:
						geometry = new RectangleGeometry(path, 3d, 3d);
						break;
					case PointerMarkerType.SwordBlunt:
						geometry = GeometryBuilder.Build(new SwordShape(path, ShapeSharpness.Blunt, path2Position));
						break;
					case PointerMarkerType.SwordSharp:
						geometry = GeometryBuilder.Build(new SwordShape(path, ShapeSharpness.Sharp, path2Position));
						break;
					// Two circles of diameter d = min(width, height) are centered on the
					// rectangle's left and right edges and joined by a bar of height d/3. For a
					// 20x10 rectangle, d is 10, the bar spans from left+5 to left+15, and each
					// circle sticks out 5 px past its edge.
					case PointerMarkerType.DoubleCircleBar: {
							double diameter = Math.Min(path.Width, path.Height);
							var myCombinedGeometry = new GeometryGroup();
							myCombinedGeometry.Children.Add(new EllipseGeometry(new Rect(new Point(path.Left - (diameter / 2), path.Top + (path.Height / 2) - (diameter / 2)), new Size(diameter, diameter))));
							myCombinedGeometry.Children.Add(new RectangleGeometry(new Rect(new Point(path.Left + (diameter / 2), path.Top + (path.Height / 2) - (diameter / 6)), new Size(path.Width - diameter, diameter / 3))));
							myCombinedGeometry.Children.Add(new EllipseGeometry(new Rect(new Point(path.Left + path.Width - (diameter / 2), path.Top + (path.Height / 2) - (diameter / 2)), new Size(diameter, diameter))));
							geometry = myCombinedGeometry;
							break;
						}
					// This uses the same layout as DoubleCircleBar but draws squares of side d at
					// both ends.
					case PointerMarkerType.DoubleRectangleBar: {
							double diameter = Math.Min(path.Width, path.Height);
							var myCombinedGeometry = new GeometryGroup();
							myCombinedGeometry.Children.Add(new RectangleGeometry(new Rect(new Point(path.Left - (diameter / 2), path.Top + (path.Height / 2) - (diameter / 2)), new Size(diameter, diameter))));
							myCombinedGeometry.Children.Add(new RectangleGeometry(new Rect(new Point(path.Left + (diameter / 2), path.Top + (path.Height / 2) - (diameter / 6)), new Size(path.Width - diameter, diameter / 3))));
							myCombinedGeometry.Children.Add(new RectangleGeometry(new Rect(new Point(path.Left + path.Width - (diameter / 2), path.Top + (path.Height / 2) - (diameter / 2)), new Size(diameter, diameter))));
							geometry = myCombinedGeometry;
							break;
						}
					// This uses the same layout with triangles at both ends; the left one is built
					// with Center position and the right one with Outside.
					case PointerMarkerType.DoubleTriangleBar: {
							double diameter = Math.Min(path.Width, path.Height);
							var myCombinedGeometry = new GeometryGroup();
							myCombinedGeometry.Children.Add(GeometryBuilder.Build(new TriangleShape(new Rect(new Point(path.Left - (diameter / 2), path.Top + (path.Height / 2) - (diameter / 2)), new Size(diameter, diameter)), ShapeSharpness.Blunt, GaugePosition.Center)));
							myCombinedGeometry.Children.Add(new RectangleGeometry(new Rect(new Point(path.Left + (diameter / 2), path.Top + (path.Height / 2) - (diameter / 6)), new Size(path.Width - diameter, diameter / 3))));
							myCombinedGeometry.Children.Add(GeometryBuilder.Build(new TriangleShape(new Rect(new Point(path.Left + path.Width - (diameter / 2), path.Top + (path.Height / 2) - (diameter / 2)), new Size(diameter, diameter)), ShapeSharpness.Blunt, GaugePosition.Outside)));
							geometry = myCombinedGeometry;
							break;
						}
					case PointerMarkerType.TriangleBlunt:
						geometry = GeometryBuilder.Build(new TriangleShape(path, ShapeSharpness.Blunt, path2Position));
						break;
					case PointerMarkerType.TriangleSharp:
						geometry = GeometryBuilder.Build(new TriangleShape(path, ShapeSharpness.Sharp, path2Position));
						break;
				}

				// Only CustomGeometry with a non-null Geometry sets a transform, and the matching
				// Pop below checks the same condition.
				if (geometryTransform != null)
					drawingContext.PushTransform(geometryTransform);
				try {
					// Draw the shadow first, then the marker
					if (geometry != null) {
						// The shadow is drawn before the marker so the marker covers it; the
						// rotation angle is passed to the helper along with the 2,2 offset.
						if (this.HasDropShadow)
							ShadowHelper.Draw(drawingContext, geometry, 2, 2, angle);

						drawingContext.DrawGeometry(this.Background, borderPen, geometry);
					}
					else if (imageSource != null) {
						var imageDrawing = new ImageDrawing(imageSource, new Rect(pathCenter.X - (imageSource.Width / 2), pathCenter.Y - (imageSource.Height / 2), imageSource.Width, imageSource.Height));
						drawingContext.DrawDrawing(imageDrawing);
					}
				}
				finally {
					if (geometryTransform != null)
						drawingContext.Pop();
				}
			}
			finally {
				// This pops the rotation, so the base rendering that follows runs outside this
				// method's transform.
				drawingContext.Pop();
			}

			// Draw remaining rotated items
			base.OnRender(drawingContext);
		}
	}

}
