namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors {
	using Primitives;

	/// <summary>
	/// Represents an action to clear a <see cref="PropertyEditor"/> collection.
	/// </summary>
	public class PropertyEditorsModifierActionClear : ListModifierActionClear<PropertyEditor> {

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditorsModifierActionClear"/> class.
		/// </summary>
		public PropertyEditorsModifierActionClear() { }
	}
}
