namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors {
	using Primitives;

	/// <summary>
	/// Represents an action to remove a <see cref="PropertyEditor"/>.
	/// </summary>
	public class PropertyEditorsModifierActionRemove : ListModifierActionRemove<PropertyEditor> {

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditorsModifierActionRemove"/> class.
		/// </summary>
		public PropertyEditorsModifierActionRemove() { }
	}
}
