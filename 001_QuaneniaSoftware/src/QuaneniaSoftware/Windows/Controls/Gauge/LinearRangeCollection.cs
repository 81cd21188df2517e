using QuaneniaSoftware.Windows;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// A collection of linear ranges.
	/// </summary>
	public class LinearRangeCollection : LogicalChildrenCollection<LinearRange> {

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearRangeCollection"/>.
		/// </summary>
		public LinearRangeCollection(ILogicalParent parent) : base(parent, true) { }
	}
}
