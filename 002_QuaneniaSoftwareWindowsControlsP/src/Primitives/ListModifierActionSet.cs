using System.Collections.Generic;
using System.Windows.Markup;
using System;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Represents an action that sets an item in a list.
	/// </summary>
	[ContentProperty("Item")]
	public class ListModifierActionSet<T> : ListModifierActionBase<T> {
		// Fields
		private int index;
		private T item;

		/// <summary>
		/// Initializes a new instance of the <see cref="ListModifierActionSet{T}"/> class.
		/// </summary>
		public ListModifierActionSet() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ListModifierActionSet{T}"/> class.
		/// </summary>
		/// <param name="index">The zero-based index of the item to set.</param>
		/// <param name="item">The item to set.</param>
		public ListModifierActionSet(int index, T item) {
			this.Index = index;
			this.Item = item;
		}

		/// <summary>
		/// Gets or sets the zero-based index of the item to set.
		/// </summary>
		/// <value>
		/// The zero-based index of the item to set.
		/// </value>
		public int Index {
			get { return index; }
			set { index = value; }
		}

		/// <summary>
		/// Gets or sets the item to set.
		/// </summary>
		/// <value>
		/// The item to set.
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
		/// <exception cref="ArgumentOutOfRangeException">
		///		<para><see cref="P:Index"/> is less than zero, or greater than or equal to the number of items in <paramref name="parent"/>.</para>
		///	</exception>
		protected internal override void PerformAction(IList<T> parent) {
			if (parent == null)
				throw new ArgumentNullException("parent");
			parent[this.Index] = this.Item;
		}
	}
}
