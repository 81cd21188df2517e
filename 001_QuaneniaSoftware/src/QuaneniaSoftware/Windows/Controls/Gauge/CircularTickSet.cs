using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Media.Animation;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>Represents a set of circular pointers, ranges, and ticks.</summary>
	[DesignTimeVisibleAttribute(false)]
	public class CircularTickSet : TickSetBase {
		
		private CircularPointerCollection	pointers;
		private CircularRangeCollection		ranges;
		private CircularTickCollection		ticks;
		
		/// <summary>Initializes a new instance of the CircularTickSet class.</summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CircularTickSet() {
			this.pointers	= new CircularPointerCollection(this);
			this.ranges		= new CircularRangeCollection(this);
			this.ticks		= new CircularTickCollection(this);
		}

		/// <summary>Returns an enumerator to iterate through the logical children of this element, including its pointers, ranges, and ticks.</summary>
		/// <value>An enumerator that enumerates the logical child elements of this element.</value>
		protected override System.Collections.IEnumerator LogicalChildren {
			get {
				return LogicalTreeHelperExtended.Merge(base.LogicalChildren, Pointers, Ranges, Ticks);
			}
		}

		/// <summary>Returns the desired size for this element given an available size.</summary>
		/// <param name="availableSize">The available size that the parent element can give to the child.</param>
		/// <returns>The desired size.</returns>
		/// <remarks>Measure is an expensive operation so the desired size should be recalculated only when the SizeChanged event has occurred.</remarks>
		protected override Size MeasureOverride(Size availableSize) {
			
			// Use an infinite size to have the pointers, ranges, and ticks provide ideal size measurement
			Size infiniteSize	= new Size(double.PositiveInfinity, double.PositiveInfinity);

			// Measure the pointers
			foreach (QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularPointerBase pointer in this.Pointers)
				pointer.Measure(infiniteSize);
			
			// Measure the ranges
			foreach (CircularRange range in this.Ranges)
				range.Measure(infiniteSize);
			
			// Measure the ticks
			foreach (QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularTickBase tick in this.Ticks)
				tick.Measure(infiniteSize);
			
			return base.MeasureOverride(availableSize);
		}

		/// <summary>Positions child elements and determines a size for the element.</summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>The actual size that is used after the element is arranged in layout.</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			
			// Get the area to arrange the children in
			var range								= new Rect(new Point(0, 0), finalSize);

			// Arrange the pointers
			foreach (QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularPointerBase pointer in this.Pointers)
				pointer.Arrange(range);
			
			// Arrange the ranges
			foreach (CircularRange circularRange in this.Ranges)
				circularRange.Arrange(range);

			// Arrange the ticks
			foreach (QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularTickBase tick in this.Ticks)
				tick.Arrange(range);
			
			return base.ArrangeOverride(finalSize);
		}
		
		/// <summary>Gets a collection of CircularPointer instances.</summary>
		/// <value>A CircularPointerCollection that contains CircularPointer instances.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CircularPointerCollection Pointers {
			get { return this.pointers; }
		}

		/// <summary>Gets a collection of CircularRange instances.</summary>
		/// <value>A CircularRangeCollection that contains CircularRange instances.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CircularRangeCollection Ranges {
			get { return this.ranges; }
		}

		/// <summary>Gets a collection of CircularTick instances.</summary>
		/// <value>A CircularTickCollection that contains CircularTick instances.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CircularTickCollection Ticks {
			get { return this.ticks; }
		}
		
	}
}
