using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// A collection of linear tick marks.
	/// </summary>
	public class LinearTickCollection : LogicalChildrenCollection<LinearTickBase> {

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearTickCollection"/>.
		/// </summary>
		public LinearTickCollection(ILogicalParent parent) : base(parent, true) { }
	}
}
