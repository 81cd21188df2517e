using System.Collections.Generic;
using System.Windows.Markup;
using System;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Represents an action that removes an item from a list.
	/// </summary>
	[ContentProperty("Item")]
	public class ListModifierActionRemove<T> : ListModifierActionBase<T> {
		// Fields
		private T item;

		/// <summary>
		/// Initializes a new instance of the <see cref="ListModifierActionRemove{T}"/> class.
		/// </summary>
		public ListModifierActionRemove() {}

		/// <summary>
		/// Initializes a new instance of the <see cref="ListModifierActionRemove{T}"/> class.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public ListModifierActionRemove(T item) {
			this.Item = item;
		}

		/// <summary>
		/// Gets or sets the item to remove.
		/// </summary>
		/// <value>
		/// The item to remove.
		/// </value>
		public T Item {
			get { return item; }
			set { item = value; }
		}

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
			parent.Remove(this.Item);
		}
	}
}
