using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	/// <summary>
	/// Represents a base class for a render-only primitive that renders linear tick marks.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class LinearTickMarkBase : LinearTickBase {

		/// <summary>
		/// Identifies the <c>Background</c> dependency property.
		/// </summary>
		public static readonly DependencyProperty BackgroundProperty =
			ScaleBase.BackgroundProperty.AddOwner(typeof(LinearTickMarkBase), new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="CircularPointerNeedle.Geometry"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty GeometryProperty =
			CircularPointerNeedle.GeometryProperty.AddOwner(typeof(LinearTickMarkBase));

		/// <summary>
		/// Identifies the <see cref="CircularTickMarkBase.ImageSource"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageSourceProperty =
			CircularTickMarkBase.ImageSourceProperty.AddOwner(typeof(LinearTickMarkBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <c>TickMarkAscent</c> dependency property.
		/// </summary>
		public static readonly DependencyProperty TickMarkAscentProperty =
			CircularTickMarkBase.TickMarkAscentProperty.AddOwner(typeof(LinearTickMarkBase), new FrameworkPropertyMetadata(Unit.Pixel(6), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <c>TickMarkExtent</c> dependency property.
		/// </summary>
		public static readonly DependencyProperty TickMarkExtentProperty =
			CircularTickMarkBase.TickMarkExtentProperty.AddOwner(typeof(LinearTickMarkBase), new FrameworkPropertyMetadata(Unit.Pixel(1), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <c>TickMarkType</c> dependency property.
		/// </summary>
		public static readonly DependencyProperty TickMarkTypeProperty =
			CircularTickMarkBase.TickMarkTypeProperty.AddOwner(typeof(LinearTickMarkBase), new FrameworkPropertyMetadata(TickMarkType.Rectangle, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Gets or sets the background brush.
		/// </summary>
		public Brush Background {
			get { return (Brush)GetValue(BackgroundProperty); }
			set { SetValue(BackgroundProperty, value); }
		}

		/// <summary>
		/// Gets or sets the custom geometry.
		/// </summary>
		public Geometry Geometry {
			get { return (Geometry)GetValue(GeometryProperty); }
			set { SetValue(GeometryProperty, value); }
		}

		/// <summary>
		/// Gets or sets the custom image source.
		/// </summary>
		public ImageSource ImageSource {
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}

		/// <summary>
		/// Returns a collection of values to render.
		/// </summary>
		/// <returns>A <see cref="DoubleCollection"/>.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		protected abstract DoubleCollection GetValues();

		/// <summary>
		/// Renders the specified drawing context.
		/// </summary>
		/// <param name="drawingContext">The <see cref="DrawingContext"/> to render.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void OnRender(DrawingContext drawingContext) {
			// Ensure that the DrawingContext is not null
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");

			// Define the center point
			Point center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);

			// Determine pen
			Pen pen = null;
			if ((this.BorderBrush != null) && (this.BorderWidth != 0))
				pen = new Pen() { Brush = this.BorderBrush, DashStyle = this.BorderDashStyle, Thickness = this.BorderWidth };

			// Determine the rectangle and position
			Rect rectangle = Rect.Empty;
			GaugePosition position = GaugePosition.Left;
			if (this.Orientation == Orientation.Vertical) {
				double tickMarkWidth = this.TickMarkAscent.GetPixels(this.ActualWidth);
				double tickMarkHeight = this.TickMarkExtent.GetPixels(this.ActualHeight);
				double top = center.Y + this.ScaleBarExtent / 2 - tickMarkHeight / 2;
				double scaleOffset = this.ScaleOffset.GetPixels(this.ActualWidth);
				switch (this.ScalePlacement) {
					case ScalePlacement.Inside:
						rectangle = new Rect(center.X - this.ScaleBarAscent / 2 - tickMarkWidth - scaleOffset, top, tickMarkWidth, tickMarkHeight);
						position = GaugePosition.Left;
						break;
					case ScalePlacement.Outside:
						rectangle = new Rect(center.X + this.ScaleBarAscent / 2 + scaleOffset, top, tickMarkWidth, tickMarkHeight);
						position = GaugePosition.Right;
						break;
					case ScalePlacement.Overlay:
						rectangle = new Rect(center.X - tickMarkWidth / 2 + scaleOffset, top, tickMarkWidth, tickMarkHeight);
						position = GaugePosition.Left;
						break;
				}
			}
			else {
				double tickMarkWidth = this.TickMarkExtent.GetPixels(this.ActualWidth);
				double tickMarkHeight = this.TickMarkAscent.GetPixels(this.ActualHeight);
				double left = center.X - this.ScaleBarExtent / 2 - tickMarkWidth / 2;
				double scaleOffset = this.ScaleOffset.GetPixels(this.ActualHeight);
				switch (this.ScalePlacement) {
					case ScalePlacement.Inside:
						rectangle = new Rect(left, center.Y + this.ScaleBarAscent / 2 + scaleOffset, tickMarkWidth, tickMarkHeight);
						position = GaugePosition.Bottom;
						break;
					case ScalePlacement.Outside:
						rectangle = new Rect(left, center.Y - this.ScaleBarAscent / 2 - tickMarkHeight - scaleOffset, tickMarkWidth, tickMarkHeight);
						position = GaugePosition.Top;
						break;
					case ScalePlacement.Overlay:
						rectangle = new Rect(left, center.Y - tickMarkHeight / 2 - scaleOffset, tickMarkWidth, tickMarkHeight);
						position = GaugePosition.Bottom;
						break;
				}
			}

			// Define the tick mark center point
			Point tickMarkCenter = new Point(rectangle.Left + rectangle.Width / 2, rectangle.Top + rectangle.Height / 2);

			// Create geometry, image and transform
			Geometry geometry = null;
			ImageSource imageSource = null;
			Transform geometryTransform = null;
			switch (this.TickMarkType) {
				case TickMarkType.Diamond:
					geometry = GeometryBuilder.Build(new DiamondShape(rectangle));
					break;
				case TickMarkType.Ellipse:
					geometry = new EllipseGeometry(rectangle);
					break;
				case TickMarkType.Rectangle:
					geometry = new RectangleGeometry(rectangle);
					break;
				case TickMarkType.RoundedRectangle:
					geometry = new RectangleGeometry(rectangle, 2, 2);
					break;
				case TickMarkType.SwordBlunt:
					geometry = GeometryBuilder.Build(new SwordShape(rectangle, ShapeSharpness.Blunt, position));
					break;
				case TickMarkType.SwordSharp:
					geometry = GeometryBuilder.Build(new SwordShape(rectangle, ShapeSharpness.Sharp, position));
					break;
				case TickMarkType.TriangleBlunt:
					geometry = GeometryBuilder.Build(new TriangleShape(rectangle, ShapeSharpness.Blunt, position));
					break;
				case TickMarkType.TriangleSharp:
					geometry = GeometryBuilder.Build(new TriangleShape(rectangle, ShapeSharpness.Sharp, position));
					break;
				case TickMarkType.CustomImage:
					imageSource = this.ImageSource;
					break;
				case TickMarkType.CustomGeometry:
					geometry = this.Geometry;
					if (geometry != null) {
						Rect geometryBounds = geometry.Bounds;
						double offsetX = tickMarkCenter.X - (geometryBounds.Left + geometryBounds.Width / 2);
						double offsetY = tickMarkCenter.Y - (geometryBounds.Top + geometryBounds.Height / 2);
						double scaleX = rectangle.Width / geometryBounds.Width;
						double scaleY = rectangle.Height / geometryBounds.Height;

						TransformGroup transformGroup = new TransformGroup();
						transformGroup.Children.Add(new TranslateTransform(offsetX, offsetY));
						transformGroup.Children.Add(new ScaleTransform(scaleX, scaleY, tickMarkCenter.X, tickMarkCenter.Y));
						geometryTransform = transformGroup;
					}
					break;
			}

			// Get values
			double angle = AlgorithmHelper.CalculateAngle(this.Angle);
			DoubleCollection values = this.GetValues();

			// Iterate values
			if (values != null) {
				foreach (double value in values) {
					// Calculate extent
					double extent = this.CalculateExtent(value);

					// Shift drawing context
					if (this.Orientation == Orientation.Vertical)
						drawingContext.PushTransform(new TranslateTransform(0, -extent));
					else
						drawingContext.PushTransform(new TranslateTransform(extent, 0));
					try {
						// Push rotation transform
						drawingContext.PushTransform(new RotateTransform(angle, tickMarkCenter.X, tickMarkCenter.Y));
						try {
							// Push geometry transform
							if (geometryTransform != null)
								drawingContext.PushTransform(geometryTransform);
							try {
								// Draw geometry
								if (geometry != null) {
									// Draw drop shadow
									if (this.HasDropShadow)
										ShadowHelper.DrawShadow(drawingContext, geometry, 2, 2, angle);

									// Draw path
									drawingContext.DrawGeometry(this.Background, pen, geometry);
								}

								// Draw image
								else if (imageSource != null) {
									ImageDrawing imageDrawing = new ImageDrawing(imageSource, new Rect(tickMarkCenter.X - imageSource.Width / 2, tickMarkCenter.Y - imageSource.Height / 2, imageSource.Width, imageSource.Height));
									drawingContext.DrawDrawing(imageDrawing);
								}
							}
							finally {
								// Pop geometry transform
								if (geometryTransform != null)
									drawingContext.Pop();
							}
						}
						finally {
							// Pop rotation transform
							drawingContext.Pop();
						}
					}
					finally {
						// Pop shift transform
						drawingContext.Pop();
					}
				}
			}

			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Gets or sets the tick mark height.
		/// </summary>
		public Unit TickMarkAscent {
			get { return (Unit)this.GetValue(TickMarkAscentProperty); }
			set { this.SetValue(TickMarkAscentProperty, value); }
		}

		/// <summary>
		/// Gets or sets the tick mark width.
		/// </summary>
		public Unit TickMarkExtent {
			get { return (Unit)this.GetValue(TickMarkExtentProperty); }
			set { this.SetValue(TickMarkExtentProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the type of tick mark.
		/// </summary>
		public TickMarkType TickMarkType {
			get { return (TickMarkType)this.GetValue(TickMarkTypeProperty); }
			set { this.SetValue(TickMarkTypeProperty, value); }
		}
	}
}
