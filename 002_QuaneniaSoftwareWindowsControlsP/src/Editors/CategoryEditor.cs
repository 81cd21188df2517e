namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors {
	using System;
	using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;

	/// <summary>
	/// An editor shown within the category named <see cref="Category"/>, which takes over the category's properties that
	/// match one of its <see cref="Properties"/>.
	/// </summary>
	public class CategoryEditor {

		private string category;
		private CategoryEditorPropertyCollection properties = new CategoryEditorPropertyCollection();

		/// <summary>Gets or sets the name of the category the editor is shown in ("" for the misc category).</summary>
		public string Category {
			get { return this.category; }
			set { this.category = value; }
		}

		/// <summary>Gets the properties the editor takes over.</summary>
		public CategoryEditorPropertyCollection Properties {
			get { return this.properties; }
		}

		/// <summary>
		/// Returns whether the editor takes over <paramref name="property"/>: one of <see cref="Properties"/> names it, or
		/// its type, or both (a null name or type matches any).
		/// </summary>
		public virtual bool ConsumesProperty(IPropertyDataAccessor property) {
			if (property == null)
				return false;
			foreach (CategoryEditorProperty entry in this.properties) {
				if ((entry == null) || ((entry.PropertyName == null) && (entry.PropertyType == null)))
					continue;
				if ((entry.PropertyName != null) && (entry.PropertyName != property.ValueName))
					continue;
				if ((entry.PropertyType != null) && (entry.PropertyType != property.ValueType))
					continue;
				return true;
			}
			return false;
		}
	}
}
