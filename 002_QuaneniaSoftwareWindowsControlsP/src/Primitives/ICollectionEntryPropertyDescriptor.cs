namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>A property descriptor for one entry of a collection, which can remove the entry.</summary>
	public interface ICollectionEntryPropertyDescriptor {

		/// <summary>Gets whether the entry can be removed from its collection.</summary>
		bool CanRemove { get; }

		/// <summary>Removes the entry from its collection.</summary>
		void Remove();
	}
}
