using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Media.Animation;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>Represents a set of linear pointers, ranges, and ticks.</summary>
	[DesignTimeVisibleAttribute(false)]
	public class LinearTickSet : TickSetBase {
		
		private LinearPointerCollection	pointers;
		private LinearRangeCollection		ranges;
		private LinearTickCollection		ticks;
		
		/// <summary>Initializes a new instance of the LinearTickSet class.</summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public LinearTickSet() {
			this.pointers	= new LinearPointerCollection(this);
			this.ranges		= new LinearRangeCollection(this);
			this.ticks		= new LinearTickCollection(this);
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
			foreach (QuaneniaSoftware.Windows.Controls.Gauge.Primitives.LinearPointerBase pointer in this.Pointers)
				pointer.Measure(infiniteSize);
			
			// Measure the ranges
			foreach (LinearRange range in this.Ranges)
				range.Measure(infiniteSize);
			
			// Measure the ticks
			foreach (QuaneniaSoftware.Windows.Controls.Gauge.Primitives.LinearTickBase tick in this.Ticks)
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
			foreach (QuaneniaSoftware.Windows.Controls.Gauge.Primitives.LinearPointerBase pointer in this.Pointers)
				pointer.Arrange(range);
			
			// Arrange the ranges
			foreach (LinearRange linearRange in this.Ranges)
				linearRange.Arrange(range);

			// Arrange the ticks
			foreach (QuaneniaSoftware.Windows.Controls.Gauge.Primitives.LinearTickBase tick in this.Ticks)
				tick.Arrange(range);
			
			return base.ArrangeOverride(finalSize);
		}
		
		/// <summary>Gets a collection of LinearPointer instances.</summary>
		/// <value>A LinearPointerCollection that contains LinearPointer instances.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LinearPointerCollection Pointers {
			get { return this.pointers; }
		}

		/// <summary>Gets a collection of LinearRange instances.</summary>
		/// <value>A LinearRangeCollection that contains LinearRange instances.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LinearRangeCollection Ranges {
			get { return this.ranges; }
		}

		/// <summary>Gets a collection of LinearTick instances.</summary>
		/// <value>A LinearTickCollection that contains LinearTick instances.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LinearTickCollection Ticks {
			get { return this.ticks; }
		}
		
	}
}
