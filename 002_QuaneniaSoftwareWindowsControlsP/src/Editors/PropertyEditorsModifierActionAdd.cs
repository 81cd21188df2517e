namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors {
	using Primitives;
	using System.Windows;

	/// <summary>
	/// Represents an action to add a <see cref="PropertyEditor"/>.
	/// </summary>
	public class PropertyEditorsModifierActionAdd : ListModifierActionAdd<PropertyEditor> {

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditorsModifierActionAdd"/> class.
		/// </summary>
		public PropertyEditorsModifierActionAdd() { }
	}
}
