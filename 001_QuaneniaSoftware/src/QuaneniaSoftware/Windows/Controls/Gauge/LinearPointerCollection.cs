/*
 * Holds the linear gauge pointers that belong to the given logical parent, passing that parent and
 * true to the base logical-children collection.
 */
namespace QuaneniaSoftware.Windows.Controls.Gauge {
	public class LinearPointerCollection : QuaneniaSoftware.Windows.LogicalChildrenCollection<QuaneniaSoftware.Windows.Controls.Gauge.Primitives.LinearPointerBase> {
		public LinearPointerCollection(QuaneniaSoftware.Windows.ILogicalParent parent) : base(parent, true) {
		}
	}
}
