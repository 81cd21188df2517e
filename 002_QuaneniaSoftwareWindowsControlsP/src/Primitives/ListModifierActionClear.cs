using System.Collections.Generic;
using System.Windows.Markup;
using System;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Represents an action that clears a list.
	/// </summary>
	public class ListModifierActionClear<T> : ListModifierActionBase<T> {

		/// <summary>
		/// When implemented in a derived class, performs the corresponding action against the associated object.
		/// </summary>
		/// <param name="parent">The associated <see cref="IList{T}"/> object.</param>
		/// <exception cref="ArgumentNullException">
		///		<para><paramref name="parent"/> is <see langword="null"/> (<see langword="Nothing"/> in VB).</para>
		///	</exception>
		protected internal override void PerformAction(IList<T> parent) {
			if (parent == null)
				throw new ArgumentNullException("parent");
			parent.Clear();
		}
	}
}
