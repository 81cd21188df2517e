namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Represents a collection of <see cref="PropertyEditorStyle"/> objects.
	/// </summary>
	public class PropertyEditorStyleCollection : DeferrableObservableCollection<PropertyEditorStyle> {}
}
