using System.Collections.Generic;
using System.Windows.Markup;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Represents the base class for an action that modifies a list.
	/// </summary>
	public abstract class ListModifierActionBase<T> {

		/// <summary>
		/// When implemented in a derived class, performs the corresponding action against the associated object.
		/// </summary>
		/// <param name="parent">The associated <see cref="IList{T}"/> object.</param>
		protected internal abstract void PerformAction(IList<T> parent);
	}
}
