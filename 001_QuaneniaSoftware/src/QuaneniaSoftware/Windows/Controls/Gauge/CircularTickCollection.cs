using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>A collection of circular ticks.</summary>
	public class CircularTickCollection : LogicalChildrenCollection<CircularTickBase> {

		/// <summary>Initializes a new instance of the <see cref="CircularTickCollection"/>.</summary>
		public CircularTickCollection(ILogicalParent parent) : base(parent, true) { }
	}
}
