namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors {
	using Primitives;

	/// <summary>
	/// Modifies a list of <see cref="PropertyEditor"/> elements.
	/// </summary>
	public class PropertyEditorsModifier : ListModifier<PropertyEditor> {

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyEditorsModifier"/> class.
		/// </summary>
		public PropertyEditorsModifier() : base(BuiltinEditors.PropertyEditors) { }
	}
}
