using QuaneniaSoftware;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>Represents a collection of data filter instances.</summary>
	public class DataFilterCollection : LogicalChildrenCollection<IDataFilter> {

		/// <summary>Initializes a new instance of the <see cref="DataFilterCollection"/> class.</summary>
		public DataFilterCollection() : base(null) {
		}

		/// <summary>Initializes a new instance of the <see cref="DataFilterCollection"/> class.</summary>
		/// <param name="parent">The parent of this collection.</param>
		public DataFilterCollection(ILogicalParent parent) : base(parent) {
		}

	}

}
