using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Represents a linear scale.
	/// </summary>
	[DesignTimeVisible(false)]
	[ContentProperty("TickSets")]
	public class LinearScale : Primitives.ScaleBase {

		#region Static Members

		#region BarAscentProperty

		/// <summary>
		/// Identifies the <see cref="BarAscent"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BarAscentProperty = DependencyProperty.RegisterAttached("BarAscent", typeof(Unit), typeof(LinearScale), new FrameworkPropertyMetadata(Unit.Pixel(5.0), FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits), Unit.ValidateIsPositive);

		#endregion

		#endregion

		#region Fields
		private LinearTickSetCollection tickSets;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearScale"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public LinearScale() {
			this.tickSets = new LinearTickSetCollection(this);
		}

		#endregion

		#region Base Class Overrides

		/// <summary>
		/// Provides the behavior for the Arrange pass. Classes can override this method to define their own Arrange pass behavior.
		/// </summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns><see cref="Size"/> that represents the actual size that is used after the element is arranged in layout.</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			Rect innerRect = new Rect(new Point(0, 0), finalSize);
			foreach (LinearTickSet lts in this.TickSets)
				lts.Arrange(innerRect);

			return base.ArrangeOverride(finalSize);
		}

		/// <summary>
		/// Returns child elements.
		/// </summary>
		/// <returns>
		/// Returns child elements as an <see cref="T:System.Collections.IEnumerator"/>.
		/// </returns>
		protected override System.Collections.IEnumerator LogicalChildren {
			get {
				return LogicalTreeHelperExtended.Merge(
					base.LogicalChildren,
					this.TickSets
				);
			}
		}

		/// <summary>
		/// Provides the behavior for the Measure pass. Classes can override this method to define their own Measure pass behavior.
		/// </summary>
		/// <param name="availableSize">The available size that this element can give to child elements. Indicates an upper limit that child elements should not exceed.</param>
		/// <returns>The size that this element determines it needs during layout, based on its calculations of child element sizes.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			foreach (LinearTickSet lts in this.TickSets)
				lts.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			return base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// Renders the gauge element to the drawing context.
		/// </summary>
		/// <param name="drawingContext"><see cref="DrawingContext"/> object to draw.</param>
#if VISIBILITY_INTERNAL
		internal
#else
		protected
#endif
			override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");

			// Draw the bar
			if (this.IsBarVisible) {
				Point center = new Point(this.ActualWidth / 2.0, this.ActualHeight / 2.0);
				double barAscent;
				double barExtend;
				if (this.Orientation == Orientation.Vertical) {
					barAscent = this.BarAscent.GetPixels(ActualWidth);
					barExtend = this.BarExtent.GetPixels(ActualHeight);
				}
				else {
					barAscent = this.BarExtent.GetPixels(ActualWidth);
					barExtend = this.BarAscent.GetPixels(ActualHeight);
				}
				Pen borderPen;
				if ((this.BorderWidth != 0.0) && (this.BorderBrush != null)) {
					borderPen = new Pen();
					borderPen.Brush = this.BorderBrush;
					borderPen.Thickness = this.BorderWidth;
					borderPen.DashStyle = this.BorderDashStyle;
				}
				else
					borderPen = null;
				Rect barRect = new Rect(center.X - barAscent / 2.0, center.Y - barExtend / 2.0, barAscent, barExtend);
				Geometry geometry = new RectangleGeometry(barRect, 1, 1);
				drawingContext.DrawGeometry(this.Background, borderPen, geometry);
			}

			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Gets the orientation of the owning gauge.
		/// </summary>
		/// <value>The orientation of the owning gauge.</value>
#if VISIBILITY_INTERNAL
		internal
#else
		protected
#endif
			Orientation Orientation {
			get { return (Orientation)this.GetValue(LinearGauge.OrientationProperty); }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a <see cref="Unit"/> that defines the ascent of the scale's bar.
		/// </summary>
		/// <value>The ascent of the scale's bar.</value>
		public Unit BarAscent {
			get { return (Unit)this.GetValue(LinearScale.BarAscentProperty); }
			set { this.SetValue(LinearScale.BarAscentProperty, value); }
		}

		/// <summary>
		/// Gets the bar ascent.
		/// </summary>
		/// <param name="obj">The bar on which to operate.</param>
		/// <returns>The bar ascent.</returns>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static Unit GetBarAscent(DependencyObject obj) {
			if (obj == null) throw new ArgumentNullException("obj");
			return (Unit)obj.GetValue(LinearScale.BarAscentProperty);
		}

		/// <summary>
		/// Sets the bar ascent.
		/// </summary>
		/// <param name="obj">The bar on which to operate.</param>
		/// <param name="value">The bar ascent.</param>
		public static void SetBarAscent(DependencyObject obj, Unit value) {
			if (obj == null) throw new ArgumentNullException("obj");
			obj.SetValue(LinearScale.BarAscentProperty, value);
		}

		/// <summary>
		/// Gets a collection of scale objects representing tick sets.
		/// </summary>
		/// <value>A collection of scale objects representing tick sets.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LinearTickSetCollection TickSets {
			get { return this.tickSets; }
		}

		#endregion
	}
}
