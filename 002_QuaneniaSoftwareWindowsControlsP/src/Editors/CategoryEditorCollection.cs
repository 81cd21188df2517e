namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors
{
	using QuaneniaSoftware.Windows;
	using System.Windows;

	/// <summary>
	/// Represents a collection of <see cref="CategoryEditor"/> objects.
	/// </summary>
	public class CategoryEditorCollection : DeferrableObservableCollection< CategoryEditor >
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryEditorCollection"/> class.
		/// </summary>
		public CategoryEditorCollection()
		{
		}
	}
}
