using System;
using System.Collections.Generic;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>A category editor shown within its category, with the properties it took over from the category.</summary>
	public class CategoryEditorDataAccessor : DataAccessorBase, ICategoryEditorDataAccessor {

		private readonly CategoryEditor categoryEditor;
		private readonly List<IPropertyDataAccessor> properties = new List<IPropertyDataAccessor>();

		/// <summary>Initializes a new instance of the <see cref="CategoryEditorDataAccessor"/> class.</summary>
		/// <param name="categoryEditor">The category editor.</param>
		public CategoryEditorDataAccessor(CategoryEditor categoryEditor) {
			if (categoryEditor == null)
				throw new ArgumentNullException("categoryEditor");
			this.categoryEditor = categoryEditor;
		}

		/// <summary>Creates the data accessor of <paramref name="categoryEditor"/>.</summary>
		public static CategoryEditorDataAccessor FromCategoryEditor(CategoryEditor categoryEditor) {
			return new CategoryEditorDataAccessor(categoryEditor);
		}

		/// <summary>Gets the category editor.</summary>
		public CategoryEditor CategoryEditor {
			get { return this.categoryEditor; }
		}

		/// <summary>Gets the description of the editor: none.</summary>
		public override string Description {
			get { return null; }
		}

		/// <summary>Gets the name of the editor's category.</summary>
		public override string DisplayName {
			get { return this.categoryEditor.Category; }
		}

		/// <summary>Gets the properties the editor took over.</summary>
		public IList<IPropertyDataAccessor> Properties {
			get { return this.properties; }
		}

		/// <summary>Gets where the editor is sorted among its siblings.</summary>
		public override PropertyGridSortImportance SortImportance {
			get { return PropertyGridSortImportance.CategoryEditors; }
		}
	}
}
