namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>A collection of linear tick sets.</summary>
	public class LinearTickSetCollection : LogicalChildrenCollection<LinearTickSet> {

		/// <summary>Initializes a new instance of the <see cref="LinearTickSetCollection"/>.</summary>
		public LinearTickSetCollection(ILogicalParent parent) : base(parent, true) { }
	}
}
