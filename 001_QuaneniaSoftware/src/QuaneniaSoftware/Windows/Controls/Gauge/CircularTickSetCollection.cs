using QuaneniaSoftware.Windows;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>Represents a collection of CircularTickSet instances.</summary>
	public class CircularTickSetCollection : LogicalChildrenCollection<CircularTickSet> {

		/// <summary>Initializes a new instance of the CircularTickSetCollection class.</summary>
		/// <param name="parent">The parent ILogicalParent instance.</param>
		public CircularTickSetCollection(ILogicalParent parent) : base(parent, true) {
		}

	}

}
