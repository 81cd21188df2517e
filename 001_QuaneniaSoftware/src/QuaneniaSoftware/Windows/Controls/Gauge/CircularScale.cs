using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Represents a circular scale: a ring bar of <see cref="ScaleBase.BarExtent"/> thickness inside
	/// <see cref="Radius"/>, from <see cref="StartAngle"/> over <see cref="SweepAngle"/>, holding tick sets.
	/// </summary>
	[DesignTimeVisible(false)]
	[ContentProperty("TickSets")]
	public class CircularScale : ScaleBase {

		/// <summary>Identifies the Radius attached dependency property, inherited by the scale's elements.</summary>
		public static readonly DependencyProperty RadiusProperty = CircularGaugeBase.RadiusProperty.AddOwner(typeof(CircularScale), new FrameworkPropertyMetadata(Unit.Percentage(90d), FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>Identifies the StartAngle attached dependency property, inherited by the scale's elements.</summary>
		public static readonly DependencyProperty StartAngleProperty = DependencyProperty.RegisterAttached("StartAngle", typeof(double), typeof(CircularScale), new FrameworkPropertyMetadata(135d, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>Identifies the SweepAngle attached dependency property, inherited by the scale's elements.</summary>
		public static readonly DependencyProperty SweepAngleProperty = DependencyProperty.RegisterAttached("SweepAngle", typeof(double), typeof(CircularScale), new FrameworkPropertyMetadata(270d, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		private CircularTickSetCollection tickSets;

		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static CircularScale() {
			ScaleBase.BarExtentProperty.OverrideMetadata(typeof(CircularScale), new FrameworkPropertyMetadata(Unit.Pixel(10d)));
		}

		/// <summary>Initializes a new instance of the <see cref="CircularScale"/> class.</summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CircularScale() {
			this.tickSets = new CircularTickSetCollection(this);
		}

		protected override Size ArrangeOverride(Size finalSize) {
			Rect rect = new Rect(new Point(0d, 0d), finalSize);
			foreach (CircularTickSet tickSet in this.TickSets)
				tickSet.Arrange(rect);
			return base.ArrangeOverride(finalSize);
		}

		protected override System.Collections.IEnumerator LogicalChildren {
			get { return LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.TickSets); }
		}

		protected override Size MeasureOverride(Size availableSize) {
			foreach (CircularTickSet tickSet in this.TickSets)
				tickSet.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			return base.MeasureOverride(availableSize);
		}

		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");

			if (this.IsBarVisible) {
				Point center = new Point(this.ActualWidth / 2d, this.ActualHeight / 2d);
				double radius = this.Radius.GetPixels(Math.Min(this.ActualWidth / 2d, this.ActualHeight / 2d));
				double barExtent = this.BarExtent.GetPixels(radius);
				Geometry geometry = GeometryBuilder.Build(new RingSectorShape(center, radius, barExtent, this.StartAngle, this.SweepAngle));
				Pen pen = ((this.BorderBrush != null) && (this.BorderWidth != 0d)) ? new Pen() { Brush = this.BorderBrush, DashStyle = this.BorderDashStyle, Thickness = this.BorderWidth } : null;
				if (this.HasDropShadow)
					ShadowHelper.DrawShadow(drawingContext, geometry, 2d, 2d);
				drawingContext.DrawGeometry(this.Background, pen, geometry);
			}

			base.OnRender(drawingContext);
		}

		/// <summary>Gets or sets the outer radius of the scale bar.</summary>
		public Unit Radius {
			get { return (Unit)this.GetValue(RadiusProperty); }
			set { this.SetValue(RadiusProperty, value); }
		}

		/// <summary>Gets or sets the angle at which the scale starts.</summary>
		public double StartAngle {
			get { return (double)this.GetValue(StartAngleProperty); }
			set { this.SetValue(StartAngleProperty, value); }
		}

		/// <summary>Gets or sets the angle the scale sweeps clockwise from its start.</summary>
		public double SweepAngle {
			get { return (double)this.GetValue(SweepAngleProperty); }
			set { this.SetValue(SweepAngleProperty, value); }
		}

		/// <summary>Gets the tick sets on the scale.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CircularTickSetCollection TickSets {
			get { return this.tickSets; }
		}
	}
}
