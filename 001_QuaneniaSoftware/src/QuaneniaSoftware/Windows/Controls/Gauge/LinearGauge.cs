using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>Represents a linear gauge control: its scales run along its <see cref="Orientation"/>.</summary>
	[ContentProperty("Scales")]
	public class LinearGauge : RectangularGaugeBase {

		/// <summary>Identifies the Orientation attached dependency property, inherited by the gauge's elements.</summary>
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.RegisterAttached("Orientation", typeof(Orientation), typeof(LinearGauge), new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		private LinearScaleCollection scales;

		/// <summary>Initializes a new instance of the <see cref="LinearGauge"/> class.</summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public LinearGauge() {
			this.scales = new LinearScaleCollection(this);
		}

		protected override Size ArrangeOverride(Size finalSize) {
			foreach (LinearScale scale in this.Scales) {
				if (scale != null)
					scale.Arrange(new Rect(this.GetLocation(scale, finalSize), finalSize));
			}
			return base.ArrangeOverride(finalSize);
		}

		protected override IEnumerator LogicalChildren {
			get { return LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.Scales); }
		}

		protected override Size MeasureOverride(Size availableSize) {
			foreach (LinearScale scale in this.Scales)
				scale.Measure(availableSize);
			return base.MeasureOverride(availableSize);
		}

		/// <summary>Gets or sets whether the scales run vertically or horizontally.</summary>
		public Orientation Orientation {
			get { return (Orientation)this.GetValue(OrientationProperty); }
			set { this.SetValue(OrientationProperty, value); }
		}

		/// <summary>Gets the scales of the gauge.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LinearScaleCollection Scales {
			get { return this.scales; }
		}
	}
}
