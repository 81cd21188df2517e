namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Represents a collection of ranges.
	/// </summary>
	public class CircularRangeCollection : LogicalChildrenCollection<CircularRange>
	{
		/// <summary>
		/// Initializes a new instance of the <b>CircularRangeCollection</b> class.
		/// </summary>
		/// <param name="parent">The parent object.</param>
		public CircularRangeCollection(ILogicalParent parent) : base(parent, true)
		{
		}
	}
}
