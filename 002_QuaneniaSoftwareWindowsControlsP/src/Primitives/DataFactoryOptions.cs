using System;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>The settings a <see cref="IDataFactory"/> creates data accessors with.</summary>
	public class DataFactoryOptions {

		/// <summary>Gets or sets whether attached properties are included.</summary>
		public bool AreAttachedPropertiesBrowsable { get; set; }

		/// <summary>Gets or sets whether inherited properties are included (null leaves it to the factory).</summary>
		public bool? AreInheritedPropertiesBrowsable { get; set; }

		/// <summary>Gets or sets whether category names are parsed into nested categories.</summary>
		public bool AreNestedCategoriesSupported { get; set; }

		/// <summary>Gets or sets the attributes a property must have to be included.</summary>
		public Attribute[] BrowsableAttributes { get; set; }

		/// <summary>Gets or sets the category editors that take over matching properties of their categories.</summary>
		public CategoryEditor[] CategoryEditors { get; set; }

		/// <summary>Gets or sets how collection properties are shown.</summary>
		public PropertyGridCollectionDisplayMode CollectionDisplayMode { get; set; }

		/// <summary>Gets or sets whether properties are grouped in categories.</summary>
		public bool IsCategorized { get; set; }

		/// <summary>Gets or sets the title of the category of properties that name none.</summary>
		public string MiscCategoryTitle { get; set; }

		/// <summary>Gets or sets the accessor whose value's properties are created, or null for the selected objects.</summary>
		public IDataAccessor ParentAccessor { get; set; }

		/// <summary>Gets or sets the extra properties that are added to the ones created.</summary>
		public IPropertyDataAccessor[] Properties { get; set; }

		/// <summary>Gets or sets whether properties can be expanded to show the properties of their values.</summary>
		public PropertyGridPropertyExpandability PropertyExpandability { get; set; }
	}
}
