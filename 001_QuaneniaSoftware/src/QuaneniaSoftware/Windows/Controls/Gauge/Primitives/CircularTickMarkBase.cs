using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Represents the base class for a circular tick mark.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class CircularTickMarkBase : CircularTickBase
	{
		/// <summary>
		/// Identifies the <see cref="Background"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BackgroundProperty = ScaleBase.BackgroundProperty.AddOwner(typeof(CircularTickMarkBase), new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender));
		
		/// <summary>
		/// Identifies the <see cref="Geometry"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty GeometryProperty = CircularPointerNeedle.GeometryProperty.AddOwner(typeof(CircularTickMarkBase));

		/// <summary>
		/// Identifies the <see cref="ImageSource"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageSourceProperty = CircularPointerNeedle.ImageSourceProperty.AddOwner(typeof(CircularTickMarkBase));

		/// <summary>
		/// Identifies the <see cref="TickMarkAscent"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TickMarkAscentProperty = DependencyProperty.Register("TickMarkAscent", typeof(Unit), typeof(CircularTickMarkBase), new FrameworkPropertyMetadata(Unit.Pixel(1), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="TickMarkExtent"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TickMarkExtentProperty = DependencyProperty.Register("TickMarkExtent", typeof(Unit), typeof(CircularTickMarkBase), new FrameworkPropertyMetadata(Unit.Pixel(6), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="TickMarkType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TickMarkTypeProperty = DependencyProperty.Register("TickMarkType", typeof(TickMarkType), typeof(CircularTickMarkBase), new FrameworkPropertyMetadata(TickMarkType.Rectangle, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Gets or sets the background tick fill.
		/// </summary>
		/// <value>A <see cref="Brush"/> value.</value>
		public System.Windows.Media.Brush Background
		{
			get { return (System.Windows.Media.Brush)GetValue(BackgroundProperty); }
			set { SetValue(BackgroundProperty, value); }
		}

		/// <summary>
		/// Gets or sets the geometry that defines the pointer shape.
		/// </summary>
		/// <value>A <see cref="Geometry"/> value.</value>
		public Geometry Geometry
		{
			get { return (Geometry)GetValue(GeometryProperty); }
			set { SetValue(GeometryProperty, value); }
		}

		/// <summary>
		/// Gets or sets the image source.
		/// </summary>
		/// <value>An <see cref="ImageSource"/> value.</value>
		public System.Windows.Media.ImageSource ImageSource
		{
			get { return (System.Windows.Media.ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}

		/// <summary>
		/// Gets a collection of tick values.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		protected abstract DoubleCollection GetValues();
		
		/// <summary>
		/// Renders the tick marks at each tick value.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		protected override void OnRender(DrawingContext drawingContext)
		{
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");

			Point center = new Point(ActualWidth / 2, ActualHeight / 2);

			Pen pen = null;
			if ((BorderBrush != null) && (BorderWidth != 0)) {
				pen = new Pen {
					Brush = this.BorderBrush,
					DashStyle = BorderDashStyle,
					Thickness = BorderWidth
				};
			}

			double ascent = TickMarkAscent.GetPixels(Radius);
			double extent = TickMarkExtent.GetPixels(Radius);
			Rect rectangle = Rect.Empty;
			double placementOffset = ScaleOffset.GetPixels(Radius);
			switch (this.ScalePlacement) {
				case ScalePlacement.Overlay:
					rectangle = new Rect(center.X + Radius - (ScaleBarExtent / 2) - (extent / 2) + placementOffset, center.Y - (ascent / 2), extent, ascent);
					break;
				case ScalePlacement.Inside:
					rectangle = new Rect(center.X + Radius - ScaleBarExtent - extent - placementOffset, center.Y - (ascent / 2), extent, ascent);
					break;
				case ScalePlacement.Outside:
					rectangle = new Rect(center.X + Radius + placementOffset, center.Y - (ascent / 2), extent, ascent);
					break;
			}

			Point tickCenter = new Point((rectangle.Left + (rectangle.Width / 2)), (rectangle.Top + (rectangle.Height / 2)));

			// Create the tick
			Geometry tick = null;
			ImageSource imageSource = null;
			Transform transform = null;
			switch (this.TickMarkType) {
				case TickMarkType.Diamond:
					tick = GeometryBuilder.Build(new DiamondShape(rectangle));
					break;
				case TickMarkType.Ellipse:
					tick = new EllipseGeometry(rectangle);
					break;
				case TickMarkType.Rectangle:
					tick = new RectangleGeometry(rectangle);
					break;
				case TickMarkType.RoundedRectangle:
					tick = new RectangleGeometry(rectangle, 2, 2);
					break;
				case TickMarkType.SwordBlunt:
					tick = GeometryBuilder.Build(new SwordShape(rectangle, ShapeSharpness.Blunt, ScalePlacement == ScalePlacement.Outside ? GaugePosition.Outside : GaugePosition.Inside));
					break;
				case TickMarkType.SwordSharp:
					tick = GeometryBuilder.Build(new SwordShape(rectangle, ShapeSharpness.Sharp, ScalePlacement == ScalePlacement.Outside ? GaugePosition.Outside : GaugePosition.Inside));
					break;
				case TickMarkType.TriangleBlunt:
					tick = GeometryBuilder.Build(new TriangleShape(rectangle, ShapeSharpness.Blunt, ScalePlacement == ScalePlacement.Outside ? GaugePosition.Outside : GaugePosition.Inside));
					break;
				case TickMarkType.TriangleSharp:
					tick = GeometryBuilder.Build(new TriangleShape(rectangle, ShapeSharpness.Sharp, ScalePlacement == ScalePlacement.Outside ? GaugePosition.Outside : GaugePosition.Inside));
					break;
				case TickMarkType.CustomImage:
					imageSource = ImageSource;
					break;
				case TickMarkType.CustomGeometry:
					tick = Geometry;
					if (tick != null) {
						// Determine how to fit the user's geometry into a rectangle
						Rect bounds = tick.Bounds;
						double translateX = tickCenter.X - (bounds.Left + (bounds.Width / 2));
						double translateY = tickCenter.Y - (bounds.Top + (bounds.Height / 2));
						double scaleRatioX = rectangle.Width / bounds.Width;
						double scaleRatioY = rectangle.Height / bounds.Height;
						TransformGroup group = new TransformGroup();
						group.Children.Add(new TranslateTransform(translateX, translateY));
						group.Children.Add(new ScaleTransform(scaleRatioX, scaleRatioY, tickCenter.X, tickCenter.Y));
						transform = group;
					}
					break;
			}

			// Get the angle to rotate the tick
			double angle = Angle;

			// Render all tick points
			DoubleCollection values = GetValues();
			if (values != null) {
				foreach (double value in values) {
					double tickAngle = CalculateAngle(value);
					drawingContext.PushTransform(new RotateTransform(tickAngle, center.X, center.Y));

					try {
						drawingContext.PushTransform(new RotateTransform(angle, tickCenter.X, tickCenter.Y));

						try {
							if (transform != null)
								drawingContext.PushTransform(transform);

							try {
								if (imageSource != null) {
									ImageDrawing imageDrawing = new ImageDrawing(imageSource, new Rect((tickCenter.X - (imageSource.Width / 2)), (tickCenter.Y - (imageSource.Height / 2)), imageSource.Width, imageSource.Height));
									drawingContext.DrawDrawing(imageDrawing);
								}
								else if (tick != null) {
									if (HasDropShadow)
										ShadowHelper.DrawShadow(drawingContext, tick, 2, 2, tickAngle + angle);

									drawingContext.DrawGeometry(Background, pen, tick);
								}
							}
							finally {
								if (transform != null)
									drawingContext.Pop();
							}
						}
						finally {
							drawingContext.Pop();
						}
					}
					finally {
						drawingContext.Pop();
					}
				}
			}

			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Gets or sets the tick mark ascent.
		/// </summary>
		/// <value>A <see cref="Unit"/> value.</value>
		public Unit TickMarkAscent
		{
			get { return (Unit)GetValue(TickMarkAscentProperty); }
			set { SetValue(TickMarkAscentProperty, value); }
		}

		/// <summary>
		/// Gets or sets the extent of the tick marks.
		/// </summary>
		/// <value>A <see cref="Unit"/> value.</value>
		public Unit TickMarkExtent
		{
			get { return (Unit)GetValue(TickMarkExtentProperty); }
			set { SetValue(TickMarkExtentProperty, value); }
		}

		/// <summary>
		/// Gets or sets the tick mark type.
		/// </summary>
		/// <value>A <see cref="TickMarkType"/> enumeration value.</value>
		public TickMarkType TickMarkType
		{
			get { return (TickMarkType)GetValue(TickMarkTypeProperty); }
			set { SetValue(TickMarkTypeProperty, value); }
		}
	}
}
