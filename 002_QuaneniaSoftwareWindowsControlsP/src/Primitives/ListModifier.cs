using System.Collections.Generic;
using System.Windows.Markup;
using System;


namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Represents a set of actions that modify a list.
	/// </summary>
	[ContentProperty("Actions")]
	public class ListModifier<T> {
		// Fields
		private ListModifierActionCollection<T> actions;

		/// <summary>
		/// Initializes a new instance of the <see cref="ListModifier{T}"/> class.
		/// </summary>
		/// <param name="parent">The parent <see cref="IList{T}"/>.</param>
		/// <exception cref="ArgumentNullException">
		///		<para><paramref name="parent"/> is <see langword="null"/> (<see langword="Nothing"/> in VB).</para>
		///	</exception>
		public ListModifier(IList<T> parent) {
			if (parent == null)
				throw new ArgumentNullException("parent");
			this.actions = new ListModifierActionCollection<T>(parent);
		}

		/// <summary>
		/// Gets the actions of the <see cref="ListModifier{T}"/>.
		/// </summary>
		/// <value>
		/// A <see cref="ListModifierActionCollection{T}"/> that holds the actions of the <see cref="ListModifier{T}"/>.
		/// </value>
		public ListModifierActionCollection<T> Actions {
			get { return actions; }
			private set { actions = value; }
		}
	}
}
