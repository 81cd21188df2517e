using System.Collections.Generic;
using System.Windows.Markup;
using System;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Represents an action that adds an item to a list.
	/// </summary>
	[ContentProperty("Item")]
	public class ListModifierActionAdd<T> : ListModifierActionBase<T> {
		// Fields
		private T item;

		/// <summary>
		/// Initializes a new instance of the <see cref="ListModifierActionAdd{T}"/> class.
		/// </summary>
		public ListModifierActionAdd() {}

		/// <summary>
		/// Initializes a new instance of the <see cref="ListModifierActionAdd{T}"/> class.
		/// </summary>
		/// <param name="item">The item to add.</param>
		public ListModifierActionAdd(T item) {
			this.Item = item;
		}

		/// <summary>
		/// Gets or sets the <see cref="ListModifierActionAdd{T}.Item"/> of the <see cref="ListModifierActionAdd{T}"/>.
		/// </summary>
		/// <value>
		/// The <see cref="ListModifierActionAdd{T}.Item"/> of the <see cref="ListModifierActionAdd{T}"/>.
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
			parent.Add(this.Item);
		}
	}
}
