namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>A type converter that can add items to the collection a property data accessor holds.</summary>
	public interface ICollectionTypeConverter {

		/// <summary>Adds <paramref name="item"/> to the collection; returns whether it was added.</summary>
		bool AddItem(IPropertyDataAccessor propertyDataAccessor, object item);

		/// <summary>Returns whether an item can be added to the collection.</summary>
		bool CanAddItem(IPropertyDataAccessor propertyDataAccessor);

		/// <summary>Creates a new item for the collection, or returns null.</summary>
		object CreateItem(IPropertyDataAccessor propertyDataAccessor);
	}
}
