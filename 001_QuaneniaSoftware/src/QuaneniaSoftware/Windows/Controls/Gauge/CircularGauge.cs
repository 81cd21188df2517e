using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Markup;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Represents a circular <see cref="Gauge"/> control.
	/// </summary>
	[ContentProperty("Scales")]
	public class CircularGauge : CircularGaugeBase
	{

		private CircularScaleCollection scales;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CircularGauge"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CircularGauge() {
			this.scales = new CircularScaleCollection(this);
		}

		/// <summary>
		/// Provides the behavior for the Arrange pass of layout. Classes can override this method to define their own Arrange pass behavior.
		/// </summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>
		/// The actual size that is used after the element is arranged in layout.
		/// </returns>
		protected override Size ArrangeOverride(Size finalSize) {
			foreach (CircularScale scale in this.Scales) {
				if (scale != null)
					scale.Arrange(new Rect(this.GetLocation(scale, finalSize), finalSize));
			}
			return base.ArrangeOverride(finalSize);
		}

		/// <summary>
		/// Provides an enumerator of all logical children.
		/// </summary>
		/// <returns>An enumerator of all logical children.</returns>
		protected override IEnumerator LogicalChildren {
			get { return LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.Scales); }
		}

		/// <summary>
		/// Provides the behavior for the Measure pass of layout. Classes can override this method to define their own Measure pass behavior.
		/// </summary>
		/// <param name="availableSize">The available size that parent can give to the child. The child can decide to return this value if it attempts to occupy all the available space.</param>
		/// <returns>
		/// The size that this element determines it needs during layout, based on its calculations of child element sizes.
		/// </returns>
		protected override Size MeasureOverride(Size availableSize) {
			foreach (CircularScale scale in this.Scales) {
				scale.Measure(availableSize);
			}
			return base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// Gets the <see cref="Scales"/> collection.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CircularScaleCollection Scales {
			get { return this.scales; }
		}
	}
}
