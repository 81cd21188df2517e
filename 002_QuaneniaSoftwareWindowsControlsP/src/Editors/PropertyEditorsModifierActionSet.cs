namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors {
	using Primitives;
	using System.Windows;

	/// <summary>
	/// Represents an action to replace a <see cref="PropertyEditor"/> collection.
	/// </summary>
	public class PropertyEditorsModifierActionSet : ListModifierActionSet<PropertyEditor> {

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditorsModifierActionSet"/> class.
		/// </summary>
		public PropertyEditorsModifierActionSet() { }
	}
}
