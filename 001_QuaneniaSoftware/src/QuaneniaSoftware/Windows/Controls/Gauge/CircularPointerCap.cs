#define CODE_ANALYSIS

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Media;

#if CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
#endif

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Represents a gauge pointer cap that will show a circular with effects.
	/// </summary>
	[DesignTimeVisible(false)]
	public class CircularPointerCap : CircularPointerBase {
		
		// Static Dependency Properties
		/// <summary>
		/// Identifies the CanRotate dependency property.
		/// </summary>
		public static readonly DependencyProperty CanRotateProperty = DependencyProperty.Register("CanRotate", typeof(bool), typeof(CircularPointerCap), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the CapType dependency property.
		/// </summary>
		public static readonly DependencyProperty CapTypeProperty = DependencyProperty.Register("CapType", typeof(PointerCapType), typeof(CircularPointerCap), new FrameworkPropertyMetadata(PointerCapType.CircleConcave, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the Geometry dependency property.
		/// </summary>
		public static readonly DependencyProperty GeometryProperty = CircularPointerNeedle.GeometryProperty.AddOwner(typeof(CircularPointerCap));

		/// <summary>
		/// Identifies the ImageSource dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageSourceProperty = CircularPointerNeedle.ImageSourceProperty.AddOwner(typeof(CircularPointerCap));

		/// <summary>
		/// Identifies the IsBackgroundEffectEnabled dependency property.
		/// </summary>
		public static readonly DependencyProperty IsBackgroundEffectEnabledProperty = GaugeBase.IsBackgroundEffectEnabledProperty.AddOwner(typeof(CircularPointerCap), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		#endif
		static CircularPointerCap() {
			
			// Default the PointerExtent
			PointerExtentProperty.OverrideMetadata(typeof(CircularPointerCap), new FrameworkPropertyMetadata(Unit.Pixel(20), FrameworkPropertyMetadataOptions.AffectsRender));

		}


		// Public Instance Properties

		/// <summary>
		/// Gets or sets whether the cap can rotate within the circle.
		/// </summary>
		public bool CanRotate {
			get { return (bool)GetValue(CanRotateProperty); }
			set { SetValue(CanRotateProperty, value); }
		}

		/// <summary>
		/// Gets or sets the type of pointer cap to be used.
		/// </summary>
		public PointerCapType CapType {
			get { return (PointerCapType)GetValue(CapTypeProperty); }
			set { SetValue(CapTypeProperty, value); }
		}
	
		/// <summary>
		/// Gets or sets the geometry to use when <see cref="CircularPointerCap.CapType"/> is set to Custom.
		/// </summary>
		public Geometry Geometry {
			get { return (Geometry)GetValue(GeometryProperty); }
			set { SetValue(GeometryProperty, value); }
		}

		/// <summary>
		/// Gets or sets the image source to be used as the <see cref="CircularPointerCap"/>.
		/// </summary>
		public ImageSource ImageSource {
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets whether the gauge background employs the use of background effect.
		/// </summary>
		public bool IsBackgroundEffectEnabled {
			get { return (bool)GetValue(IsBackgroundEffectEnabledProperty); }
			set { SetValue(IsBackgroundEffectEnabledProperty, value); }
		}


		// Protected Instance Members
		/// <summary>
		/// Returns class-specific <see cref="AutomationPeer"/> subclass to be used by the <see cref="AutomationPeer"/> infrastructure.
		/// </summary>
		/// <returns>
		/// The class-specific subclass of <see cref="AutomationPeer"/>.
		/// </returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return null;
		}

		#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		#endif
		/// <summary>
		/// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
		protected override void OnRender(System.Windows.Media.DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");

			// Calculate the pointer center position
			Point centerPos = new Point(this.ActualWidth / 2, this.ActualHeight / 2);

			// Adjust the start angle to match the defined angle
			double defStartAngle = this.ValueAngle + StartAngle;

			// Set the adjusted start angle if rotation is required
			if (this.CanRotate == false)
				defStartAngle = 0;
			
			drawingContext.PushTransform(new RotateTransform(defStartAngle, centerPos.X, centerPos.Y));
			
			try {
				// Declare common render variables
				Pen borderPen = null;
				bool isBackgroundEffectEnabled = false;
				Color pointerColor = Colors.Transparent;
				SolidColorBrush solidBackground = this.Background as SolidColorBrush;
				
				if ((this.BorderBrush != null) && (this.BorderWidth != 0)) {
					// Create the border pen
					borderPen = new Pen() {
						Brush = this.BorderBrush,
						DashStyle = this.BorderDashStyle,
						Thickness = this.BorderWidth
					};
				}

				if (solidBackground != null) {
					// Cache the state of background effects
					isBackgroundEffectEnabled = this.IsBackgroundEffectEnabled;

					// Cache the color of the pointer
					pointerColor = solidBackground.Color;
				}
				
				// Determine what is being rendered
				double pointerSize = this.PointerExtent.GetPixels(this.Radius);
				double halfPointerSize = pointerSize / 2;
				Rect circleBounds = new Rect(new Point(centerPos.X - halfPointerSize, centerPos.Y - halfPointerSize), new Size(pointerSize, pointerSize));

				// Draw the pointer
				Geometry pointerBackground;
				Brush shadingBrush;
				RadialGradientBrush centerGradientBrush;

				switch (this.CapType) {
					case PointerCapType.CustomImage:
						// Draw image
						if (this.ImageSource != null) {
							ImageDrawing image = new ImageDrawing(this.ImageSource, new Rect(centerPos.X - this.ImageSource.Width / 2, centerPos.Y - this.ImageSource.Height / 2, this.ImageSource.Width, this.ImageSource.Height));
							drawingContext.DrawDrawing(image);
						}
						break;

					case PointerCapType.CustomGeometry:
						// Draw geometry
						if (Geometry != null) {
							Rect capBounds = this.Geometry.Bounds;

							double x = (circleBounds.Left + circleBounds.Width / 2) - (capBounds.Left + capBounds.Width / 2);
							double y = (circleBounds.Top + circleBounds.Height / 2) - (capBounds.Top + capBounds.Height / 2);
							double scaleX = circleBounds.Width / capBounds.Width;
							double scaleY = circleBounds.Height / capBounds.Height;

							TransformGroup transform = new TransformGroup();
							transform.Children.Add(new ScaleTransform(scaleX, scaleY, capBounds.Left + capBounds.Width / 2, capBounds.Top + capBounds.Height / 2));
							transform.Children.Add(new TranslateTransform(x, y));
							
							drawingContext.PushTransform(transform);
							try {
								if (this.HasDropShadow) ShadowHelper.DrawGeometryShadow(drawingContext, this.Geometry, 2, 2, defStartAngle);
								drawingContext.DrawGeometry(this.Background, borderPen, this.Geometry);
							}
							finally {
								drawingContext.Pop();
							}
						}
						break;

					case PointerCapType.CircleConcave:
						pointerBackground = new EllipseGeometry(circleBounds);

						// Draw shadow
						if (this.HasDropShadow) ShadowHelper.DrawGeometryShadow(drawingContext, pointerBackground, 2, 2, defStartAngle);

						if (isBackgroundEffectEnabled) {
							// Draw outer gradient
							shadingBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.MultiplyMaximum(pointerColor, 2), pointerColor, LinearGradientType.Diagonal2);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, borderPen, pointerBackground);

							// Draw the smaller recessed circle
							circleBounds.Inflate(-circleBounds.Width * 0.15, -circleBounds.Height * 0.15);
							pointerBackground = new EllipseGeometry(circleBounds);
							shadingBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.MultiplyMaximum(pointerColor, 2), pointerColor, LinearGradientType.Horizontal);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, null, pointerBackground);
						}
						else {
							// Draw flat circle
							drawingContext.DrawGeometry(this.Background, borderPen, pointerBackground);
						}
						break;

					case PointerCapType.CircleConvex:
						pointerBackground = new EllipseGeometry(circleBounds);

						// Draw shadow
						if (this.HasDropShadow) ShadowHelper.DrawGeometryShadow(drawingContext, pointerBackground, 2, 2, defStartAngle);

						if (isBackgroundEffectEnabled) {
							// Draw solid outer circle
							shadingBrush = new SolidColorBrush(pointerColor);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, borderPen, pointerBackground);

							// Get a circle geometry that is a bit smaller to account for the stroke
							circleBounds.Inflate(-circleBounds.Width * 0.05, -circleBounds.Height * 0.05);
							pointerBackground = new EllipseGeometry(circleBounds);

							// Draw center gradient
							centerGradientBrush = new RadialGradientBrush();
							centerGradientBrush.GradientOrigin = centerGradientBrush.Center = new Point(0.75, 0.25);
							centerGradientBrush.RadiusX = centerGradientBrush.RadiusY = 1;
							centerGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.MultiplyMinimum(pointerColor, 2.5f), 0));
							centerGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.MultiplyMaximum(pointerColor, 7), 0.3));
							centerGradientBrush.GradientStops.Add(new GradientStop(pointerColor, 1));
							if (centerGradientBrush.CanFreeze) centerGradientBrush.Freeze();
							drawingContext.DrawGeometry(centerGradientBrush, null, pointerBackground);
						}
						else {
							// Draw flat circle
							drawingContext.DrawGeometry(this.Background, borderPen, pointerBackground);
						}
						break;

					case PointerCapType.CircleFlat:
						pointerBackground = new EllipseGeometry(circleBounds);

						// Draw shadow
						if (this.HasDropShadow) ShadowHelper.DrawGeometryShadow(drawingContext, pointerBackground, 2, 2, defStartAngle);

						if (isBackgroundEffectEnabled) {
							// Draw outer gradient
							shadingBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.MultiplyMaximum(pointerColor, 5), pointerColor, LinearGradientType.Diagonal2);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, borderPen, pointerBackground);

							// Get a circle geometry that is a bit smaller to account for the stroke
							circleBounds.Inflate(-circleBounds.Width * 0.05, -circleBounds.Height * 0.05);
							pointerBackground = new EllipseGeometry(circleBounds);
							shadingBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.MultiplyMaximum(pointerColor, 1), pointerColor, LinearGradientType.Diagonal1);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, null, pointerBackground);
						}
						else {
							// Draw flat circle
							drawingContext.DrawGeometry(this.Background, borderPen, pointerBackground);
						}
						break;

					case PointerCapType.CircleShiny:
						pointerBackground = new EllipseGeometry(circleBounds);

						// Draw shadow
						if (this.HasDropShadow) ShadowHelper.DrawGeometryShadow(drawingContext, pointerBackground, 2, 2, defStartAngle);

						if (isBackgroundEffectEnabled) {
							// Draw shiny outer gradient
							shadingBrush = LinearGradientBrushExtension.CreateBrush(Colors.White, ColorHelper.MultiplyMaximum(pointerColor, 5), LinearGradientType.Vertical, 1);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, borderPen, pointerBackground);

							// Get a smaller circle for the center
							circleBounds.Inflate(-circleBounds.Width * 0.1, -circleBounds.Height * 0.1);
							pointerBackground = new EllipseGeometry(circleBounds);

							// Draw center gradient
							centerGradientBrush = new RadialGradientBrush();
							centerGradientBrush.GradientOrigin = centerGradientBrush.Center = new Point(0.75, 0.25);
							centerGradientBrush.RadiusX = centerGradientBrush.RadiusY = 1;
							centerGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.MultiplyMinimum(pointerColor, 2.5f), 0));
							centerGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.MultiplyMaximum(pointerColor, 7), 0.3));
							centerGradientBrush.GradientStops.Add(new GradientStop(pointerColor, 1));
							if (centerGradientBrush.CanFreeze) centerGradientBrush.Freeze();
							drawingContext.DrawGeometry(centerGradientBrush, null, pointerBackground);
						}
						else {
							// Draw flat circle
							drawingContext.DrawGeometry(this.Background, borderPen, pointerBackground);
						}
						break;

					case PointerCapType.GearConcave:
						// Get a gear geometry
						pointerBackground = GeometryBuilder.CreateGearGeometry(new SegmentedRing(circleBounds, circleBounds.Width * 0.05, 20));

						// Draw shadow
						if (this.HasDropShadow) ShadowHelper.DrawGeometryShadow(drawingContext, pointerBackground, 2, 2, defStartAngle);

						if (isBackgroundEffectEnabled) {
							// Draw outer gradient
							shadingBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.MultiplyMaximum(pointerColor, 2), pointerColor, LinearGradientType.Diagonal2);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, borderPen, pointerBackground);

							// Draw the smaller recessed gear
							circleBounds.Inflate(-circleBounds.Width * 0.15, -circleBounds.Height * 0.15);
							pointerBackground = GeometryBuilder.CreateGearGeometry(new SegmentedRing(circleBounds, circleBounds.Width * 0.05, 20));
							shadingBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.MultiplyMaximum(pointerColor, 2), pointerColor, LinearGradientType.Horizontal);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, null, pointerBackground);
						}
						else {
							// Draw flat gear
							drawingContext.DrawGeometry(this.Background, borderPen, pointerBackground);
						}
						break;

					case PointerCapType.GearConvex:
						// Get a gear geometry
						pointerBackground = GeometryBuilder.CreateGearGeometry(new SegmentedRing(circleBounds, circleBounds.Width * 0.05, 20));

						// Draw shadow
						if (this.HasDropShadow) ShadowHelper.DrawGeometryShadow(drawingContext, pointerBackground, 2, 2, defStartAngle);

						if (isBackgroundEffectEnabled) {
							// Draw solid outer gear
							shadingBrush = new SolidColorBrush(pointerColor);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, borderPen, pointerBackground);

							// Get a geometry that is a bit smaller to account for the stroke
							circleBounds.Inflate(-circleBounds.Width * 0.05, -circleBounds.Height * 0.05);
							pointerBackground = GeometryBuilder.CreateGearGeometry(new SegmentedRing(circleBounds, circleBounds.Width * 0.05, 20));

							// Draw center gradient
							centerGradientBrush = new RadialGradientBrush();
							centerGradientBrush.GradientOrigin = centerGradientBrush.Center = new Point(0.75, 0.25);
							centerGradientBrush.RadiusX = centerGradientBrush.RadiusY = 1;
							centerGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.MultiplyMinimum(pointerColor, 2.5f), 0));
							centerGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.MultiplyMaximum(pointerColor, 7), 0.3));
							centerGradientBrush.GradientStops.Add(new GradientStop(pointerColor, 1));
							if (centerGradientBrush.CanFreeze) centerGradientBrush.Freeze();
							drawingContext.DrawGeometry(centerGradientBrush, null, pointerBackground);
						}
						else {
							// Draw flat gear
							drawingContext.DrawGeometry(this.Background, borderPen, pointerBackground);
						}
						break;
				
					case PointerCapType.GearFlat:
						// Get a gear geometry
						pointerBackground = GeometryBuilder.CreateGearGeometry(new SegmentedRing(circleBounds, circleBounds.Width * 0.05, 20));

						// Draw shadow
						if (this.HasDropShadow) ShadowHelper.DrawGeometryShadow(drawingContext, pointerBackground, 2, 2, defStartAngle);

						if (isBackgroundEffectEnabled) {
							// Draw outer gradient
							shadingBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.MultiplyMaximum(pointerColor, 5), pointerColor, LinearGradientType.Diagonal2);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, borderPen, pointerBackground);

							// Get a geometry that is a bit smaller to account for the stroke
							circleBounds.Inflate(-circleBounds.Width * 0.05, -circleBounds.Height * 0.05);
							pointerBackground = GeometryBuilder.CreateGearGeometry(new SegmentedRing(circleBounds, circleBounds.Width * 0.05, 20));
							shadingBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.MultiplyMaximum(pointerColor, 1), pointerColor, LinearGradientType.Diagonal1);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, null, pointerBackground);
						}
						else {
							// Draw flat gear
							drawingContext.DrawGeometry(this.Background, borderPen, pointerBackground);
						}
						break;

					case PointerCapType.GearShiny:
						// Get a gear geometry
						pointerBackground = GeometryBuilder.CreateGearGeometry(new SegmentedRing(circleBounds, circleBounds.Width * 0.05, 20));

						// Draw shadow
						if (this.HasDropShadow) ShadowHelper.DrawGeometryShadow(drawingContext, pointerBackground, 2, 2, defStartAngle);

						if (isBackgroundEffectEnabled) {
							// Draw shiny outer gradient
							shadingBrush = LinearGradientBrushExtension.CreateBrush(Colors.White, ColorHelper.MultiplyMaximum(pointerColor, 5), LinearGradientType.Vertical, 1);
							if (shadingBrush.CanFreeze) shadingBrush.Freeze();
							drawingContext.DrawGeometry(shadingBrush, borderPen, pointerBackground);

							// Get a smaller gear for the center
							circleBounds.Inflate(-circleBounds.Width * 0.1, -circleBounds.Height * 0.1);
							pointerBackground = GeometryBuilder.CreateGearGeometry(new SegmentedRing(circleBounds, circleBounds.Width * 0.05, 20));

							// Draw center gradient
							centerGradientBrush = new RadialGradientBrush();
							centerGradientBrush.GradientOrigin = centerGradientBrush.Center = new Point(0.75, 0.25);
							centerGradientBrush.RadiusX = centerGradientBrush.RadiusY = 1;
							centerGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.MultiplyMinimum(pointerColor, 2.5f), 0));
							centerGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.MultiplyMaximum(pointerColor, 7), 0.3));
							centerGradientBrush.GradientStops.Add(new GradientStop(pointerColor, 1));
							if (centerGradientBrush.CanFreeze) centerGradientBrush.Freeze();
							drawingContext.DrawGeometry(centerGradientBrush, null, pointerBackground);
						}
						else {
							// Draw flat gear
							drawingContext.DrawGeometry(this.Background, borderPen, pointerBackground);
						}
						break;
				}
			}
			finally {
				drawingContext.Pop();
			}
			base.OnRender(drawingContext);
		}
	}
}
