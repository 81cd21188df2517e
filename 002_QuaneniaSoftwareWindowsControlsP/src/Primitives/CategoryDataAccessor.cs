using System.Collections.Generic;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>A category of a <see cref="PropertyGrid"/>: its name and the accessors filed under it.</summary>
	public class CategoryDataAccessor : DataAccessorBase, ICategoryDataAccessor {

		private readonly List<IDataAccessor> accessors = new List<IDataAccessor>();
		private readonly string displayName;

		/// <summary>Initializes a new instance of the <see cref="CategoryDataAccessor"/> class.</summary>
		/// <param name="displayName">The category's name.</param>
		public CategoryDataAccessor(string displayName) {
			this.displayName = displayName;
		}

		/// <summary>Gets the accessors (properties, category editors, nested categories) in the category.</summary>
		public IList<IDataAccessor> Accessors {
			get { return this.accessors; }
		}

		/// <summary>Gets the description of the category: none.</summary>
		public override string Description {
			get { return null; }
		}

		/// <summary>Gets the category's name.</summary>
		public override string DisplayName {
			get { return this.displayName; }
		}

		/// <summary>Gets where the category is sorted among its siblings.</summary>
		public override PropertyGridSortImportance SortImportance {
			get { return PropertyGridSortImportance.Categories; }
		}
	}
}
