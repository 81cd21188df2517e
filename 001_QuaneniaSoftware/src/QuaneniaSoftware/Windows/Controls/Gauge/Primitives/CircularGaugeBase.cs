using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>
	/// Serves as the base class for circular gauges: a round background and rim within <see cref="Radius"/>, and an
	/// optional glass effect over the gauge.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class CircularGaugeBase : GaugeBase {

		private CircularGlassEffect glassEffect;

		/// <summary>Identifies the BackgroundGeometry dependency property.</summary>
		public static readonly DependencyProperty BackgroundGeometryProperty = DependencyProperty.Register("BackgroundGeometry", typeof(Geometry), typeof(CircularGaugeBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the BackgroundImageSource dependency property.</summary>
		public static readonly DependencyProperty BackgroundImageSourceProperty = DependencyProperty.Register("BackgroundImageSource", typeof(ImageSource), typeof(CircularGaugeBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the BackgroundType dependency property.</summary>
		public static readonly DependencyProperty BackgroundTypeProperty = DependencyProperty.Register("BackgroundType", typeof(CircularBackgroundType), typeof(CircularGaugeBase), new FrameworkPropertyMetadata(CircularBackgroundType.Circular, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the GlassType dependency property.</summary>
		public static readonly DependencyProperty GlassTypeProperty = DependencyProperty.Register("GlassType", typeof(CircularGlassType), typeof(CircularGaugeBase), new FrameworkPropertyMetadata(CircularGlassType.None, FrameworkPropertyMetadataOptions.AffectsRender, OnGlassTypeChanged));

		/// <summary>Identifies the Radius attached dependency property, inherited by the gauge's elements.</summary>
		public static readonly DependencyProperty RadiusProperty = DependencyProperty.RegisterAttached("Radius", typeof(Unit), typeof(CircularGaugeBase), new FrameworkPropertyMetadata(Unit.Percentage(100d), FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits), Unit.ValidateIsPositive);

		/// <summary>Identifies the RimGeometry dependency property.</summary>
		public static readonly DependencyProperty RimGeometryProperty = DependencyProperty.Register("RimGeometry", typeof(Geometry), typeof(CircularGaugeBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the RimImageSource dependency property.</summary>
		public static readonly DependencyProperty RimImageSourceProperty = DependencyProperty.Register("RimImageSource", typeof(ImageSource), typeof(CircularGaugeBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Initializes a new instance of the <see cref="CircularGaugeBase"/> class.</summary>
		protected CircularGaugeBase() {
			this.ResetGlassEffect();
		}

		private static void OnGlassTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			CircularGaugeBase gauge = d as CircularGaugeBase;
			if (gauge != null)
				gauge.ResetGlassEffect();
		}

		private void ResetGlassEffect() {
			if (this.glassEffect != null) {
				((QuaneniaSoftware.Windows.Media.IVisualParent)this).RemoveVisualChild(this.glassEffect);
				((ILogicalParent)this).RemoveLogicalChild(this.glassEffect);
			}

			this.glassEffect = new CircularGlassEffect(this.GlassType);

			((ILogicalParent)this).AddLogicalChild(this.glassEffect);
			((QuaneniaSoftware.Windows.Media.IVisualParent)this).AddVisualChild(this.glassEffect);

			GaugeElement.SetZIndex(this.glassEffect, 100);
		}

		protected override Size ArrangeOverride(Size finalSize) {
			if (this.glassEffect != null)
				this.glassEffect.Arrange(new Rect(new Point(), finalSize));
			return base.ArrangeOverride(finalSize);
		}

		protected override IEnumerator LogicalChildren {
			get { return LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.glassEffect); }
		}

		protected override Size MeasureOverride(Size availableSize) {
			if (this.glassEffect != null)
				this.glassEffect.Measure(availableSize);
			return base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// Draws the rim (<see cref="RimImageSource"/>, else <see cref="RimGeometry"/>, else a ring in
		/// <see cref="GaugeBase.RimBrush"/>) and inside it the background (<see cref="BackgroundImageSource"/>, else
		/// <see cref="BackgroundGeometry"/>, else a disc in <see cref="GaugeBase.Background"/>), unless
		/// <see cref="BackgroundType"/> is <see cref="CircularBackgroundType.None"/>.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");

			if (this.BackgroundType != CircularBackgroundType.None) {
				Point center = new Point(this.ActualWidth / 2d, this.ActualHeight / 2d);
				double radius = this.Radius.GetPixels(Math.Min(center.X, center.Y));
				Rect bounds = new Rect(center.X - radius, center.Y - radius, radius * 2d, radius * 2d);
				double rimWidth = radius * 0.05;

				if (this.RimImageSource != null)
					drawingContext.DrawImage(this.RimImageSource, bounds);
				else if (this.RimGeometry != null)
					drawingContext.DrawGeometry(this.RimBrush, null, this.RimGeometry);
				else if (this.RimBrush != null)
					drawingContext.DrawGeometry(this.RimBrush, null, GeometryBuilder.Build(new RingSectorShape(center, radius, rimWidth, 0d, 360d)));

				Rect inner = bounds;
				inner.Inflate(-rimWidth, -rimWidth);
				if (this.BackgroundImageSource != null)
					drawingContext.DrawImage(this.BackgroundImageSource, inner);
				else if (this.BackgroundGeometry != null)
					drawingContext.DrawGeometry(this.Background, null, this.BackgroundGeometry);
				else if (this.Background != null)
					drawingContext.DrawEllipse(this.Background, null, center, radius - rimWidth, radius - rimWidth);
			}

			base.OnRender(drawingContext);
		}

		/// <summary>Gets or sets a geometry drawn as the background.</summary>
		public Geometry BackgroundGeometry {
			get { return (Geometry)this.GetValue(BackgroundGeometryProperty); }
			set { this.SetValue(BackgroundGeometryProperty, value); }
		}

		/// <summary>Gets or sets an image drawn as the background.</summary>
		public ImageSource BackgroundImageSource {
			get { return (ImageSource)this.GetValue(BackgroundImageSourceProperty); }
			set { this.SetValue(BackgroundImageSourceProperty, value); }
		}

		/// <summary>Gets or sets the kind of background.</summary>
		public CircularBackgroundType BackgroundType {
			get { return (CircularBackgroundType)this.GetValue(BackgroundTypeProperty); }
			set { this.SetValue(BackgroundTypeProperty, value); }
		}

		/// <summary>Gets or sets the glass effect drawn over the gauge.</summary>
		public CircularGlassType GlassType {
			get { return (CircularGlassType)this.GetValue(GlassTypeProperty); }
			set { this.SetValue(GlassTypeProperty, value); }
		}

		/// <summary>Gets or sets the radius of the gauge.</summary>
		public Unit Radius {
			get { return (Unit)this.GetValue(RadiusProperty); }
			set { this.SetValue(RadiusProperty, value); }
		}

		/// <summary>Gets or sets a geometry drawn as the rim.</summary>
		public Geometry RimGeometry {
			get { return (Geometry)this.GetValue(RimGeometryProperty); }
			set { this.SetValue(RimGeometryProperty, value); }
		}

		/// <summary>Gets or sets an image drawn as the rim.</summary>
		public ImageSource RimImageSource {
			get { return (ImageSource)this.GetValue(RimImageSourceProperty); }
			set { this.SetValue(RimImageSourceProperty, value); }
		}
	}
}
