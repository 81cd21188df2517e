using System.ComponentModel;
using QuaneniaSoftware.Windows;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>Represents an <see cref="IDataFilter"/> that filters a data accessor depending on this filter's encapsulated filter.</summary>
	[DesignTimeVisible(false)]
	public class EmptyAccessorFilterGroup : DataFilterSingleChildBase {

		/// <summary>Initializes a new instance of the <see cref="EmptyAccessorFilterGroup"/> class.</summary>
		public EmptyAccessorFilterGroup() : base(true) {
		}

		/// <summary>Initializes a new instance of the <see cref="EmptyAccessorFilterGroup"/> class.</summary>
		/// <param name="setDataFilterAsLogicalChild">true to set the <see cref="DataFilter"/> as a logical child when set; otherwise, false.</param>
		public EmptyAccessorFilterGroup(bool setDataFilterAsLogicalChild) : base(setDataFilterAsLogicalChild) {
		}
		
		/// <summary>Gets whether the data accessor is filtered.</summary>
		/// <param name="dataAccessor">The <see cref="IDataAccessor"/> in question.</param>
		/// <returns>true if the data accessor is filtered; otherwise, false.</returns>
		public override bool Filter(IDataAccessor dataAccessor) {
			if ((dataAccessor == null) || !this.IsEnabled)
				return false;

			// Return false if the filter is invalid, which should never be the case, defensive
			if (this.DataFilter == null)
				return false;

			ICategoryDataAccessor category = dataAccessor as ICategoryDataAccessor;

			if (category != null) {
				bool collectionHasAtLeastOneMatch = false;
				foreach (IDataAccessor subAccessor in category.Accessors) {
					if (!this.DataFilter.Filter(subAccessor)) {
						collectionHasAtLeastOneMatch = true;
						break;
					}
				}
				if (!collectionHasAtLeastOneMatch)
					return true;
			}
			else {
				ICategoryEditorDataAccessor editorAccessor = dataAccessor as ICategoryEditorDataAccessor;

				if (editorAccessor != null) {
					bool propertiesHasAtLeastOneMatch = false;
					foreach (IPropertyDataAccessor subAccessor in editorAccessor.Properties) {
						if (!this.DataFilter.Filter(subAccessor)) {
							propertiesHasAtLeastOneMatch = true;
							break;
						}
					}
					if (!propertiesHasAtLeastOneMatch)
						return true;
				}
			}
			return this.DataFilter.Filter(dataAccessor);
		}

	}

}
