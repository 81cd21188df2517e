using QuaneniaSoftware.Windows;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// A collection of linear scales.
	/// </summary>
	public class LinearScaleCollection : LogicalChildrenCollection<LinearScale> {

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearScaleCollection"/>.
		/// </summary>
		public LinearScaleCollection(ILogicalParent parent) : base(parent, true) { }
	}
}
