namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>A collection of circular scales.</summary>
	public class CircularScaleCollection : LogicalChildrenCollection<CircularScale> {

		/// <summary>Initializes a new instance of the <see cref="CircularScaleCollection"/>.</summary>
		public CircularScaleCollection(ILogicalParent parent) : base(parent, true) { }
	}
}
