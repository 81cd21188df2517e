using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using System.Windows;
using System.Windows.Markup;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	///  <summary>
	///  Represents a collection of <see cref="CircularPointerBase"/> objects that are children of a <see cref="CircularGaugeControl"/> control.
	///  </summary>
	public class CircularPointerCollection : LogicalChildrenCollection<CircularPointerBase> {
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CircularPointerCollection"/> class.
		/// </summary>
		/// <param name="parent">An <see cref="ILogicalParent"/> that can be used to manage logical child relationships.</param>
		public CircularPointerCollection(ILogicalParent parent)
			: base(parent, true) {
		}
	}

}
