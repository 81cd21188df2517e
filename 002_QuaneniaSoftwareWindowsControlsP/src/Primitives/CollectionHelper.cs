#define CODE_ANALYSIS

using System;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>
	/// Provides helper methods for collection types.
	/// </summary>
	public static class CollectionHelper {
		
		/// <summary>
		/// Returns the generic type of a <c>System.Collections.Generic.ICollection{T}</c> implementation.
		/// </summary>
		/// <param name="collection">The collection.</param>
		/// <returns>
		/// The generic type of a <c>System.Collections.Generic.ICollection{T}</c> implementation;
		/// otherwise, null.
		/// </returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="collection" /> is null.</exception>
		internal static System.Type GetCollectionType(System.Collections.ICollection collection) {

			// Check for null
			if (collection == null)
				throw new ArgumentNullException("collection");

			// Iterate over the interfaces
			System.Type[] interfaces = collection.GetType().GetInterfaces();
			for (int index = 0; index < interfaces.Length; index++) {

				// Check for ICollection<T>
				System.Type type = interfaces[index];
				if ((type.IsGenericType) && (type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.ICollection<>))) {
					return type.GetGenericArguments()[0];
				}

			}

			// The object does not implement ICollection<T>
			return null;
		}

		/// <summary>
		/// Returns the generic type of a <c>System.Collections.Generic.IDictionary{TKey, TValue}</c>
		/// implementation.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		/// <returns>
		/// The generic type of a <c>System.Collections.Generic.IDictionary{TKey, TValue}</c> implementation;
		/// otherwise, null.
		/// </returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="dictionary" /> is null.</exception>
		internal static System.Type GetDictionaryType(System.Collections.IDictionary dictionary) {

			// Check for null
			if (dictionary == null)
				throw new ArgumentNullException("dictionary");

			// Iterate over the interfaces
			System.Type[] interfaces = dictionary.GetType().GetInterfaces();
			for (int index = 0; index < interfaces.Length; index++) {

				// Check for IDictionary<T>
				System.Type type = interfaces[index];
				if ((type.IsGenericType) && (type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IDictionary<,>))) {
					return type.GetGenericArguments()[1];
				}

			}

			// The object does not implement IDictionary<T>
			return null;
		}

		/// <summary>
		/// Returns the generic type of a <c>System.Collections.Generic.IList{T}</c> implementation.
		/// </summary>
		/// <param name="list">The list.</param>
		/// <returns>
		/// The generic type of a <c>System.Collections.Generic.IList{T}</c> implementation;
		/// otherwise, null.
		/// </returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="list" /> is null.</exception>
		internal static System.Type GetListType(System.Collections.IList list) {

			// Check for null
			if (list == null)
				throw new ArgumentNullException("list");

			// Iterate over the interfaces
			System.Type[] interfaces = list.GetType().GetInterfaces();
			for (int index = 0; index < interfaces.Length; index++) {

				// Check for IList<T>
				System.Type type = interfaces[index];
				if ((type.IsGenericType) && (type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))) {
					return type.GetGenericArguments()[0];
				}

			}

			// The object does not implement IList<T>
			return null;
		}

		/// <summary>
		/// Returns a value indicating whether the specified type is a collection type.
		/// </summary>
		/// <param name="type">The type to check.</param>
		/// <returns>
		/// <see langword="true" /> if the specified type is a collection type; otherwise, <see langword="false" />.
		/// </returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="type" /> is null.</exception>
		internal static bool IsCollectionType(System.Type type) {

			// Check for null
			if (type == null)
				throw new ArgumentNullException("type");

			// Test quick and dirty
			if (typeof(System.Collections.ICollection).IsAssignableFrom(type))
				return true;

			// Check the type itself
			if (CollectionHelper.IsGenericCollectionType(type))
				return true;

			// Iterate over the interfaces
			System.Type[] interfaces = type.GetInterfaces();
			for (int index = 0; index < interfaces.Length; index++) {

				// Check for a valid collection type
				System.Type interfaceType = interfaces[index];
				if (CollectionHelper.IsGenericCollectionType(interfaceType)) {
					return true;
				}

			}

			// The type is not a collection type
			return false;
		}

		/// <summary>
		/// Returns the count of the specified collection.
		/// </summary>
		/// <param name="collection">The collection.</param>
		/// <returns>The count of the specified collection oer 0 if it is null.</returns>
		internal static int GetCount(object collection) {
			System.Collections.ICollection list = collection as System.Collections.ICollection;
			if (list != null)
				return list.Count;

			if (collection == null)
				return 0;

			// Look for ICollection<> and get count at runtime
			foreach (Type interfaceType in collection.GetType().GetInterfaces()) {
				if (IsGenericCollectionType(interfaceType)) {
					System.Reflection.PropertyInfo p = interfaceType.GetProperty("Count");
					return (int)p.GetValue(collection, null);
				}
			}

			return 0;
		}
		
		/// <summary>
		/// Returns a value indicating whether the specified type is a constructed
		/// <c>System.Collections.Generic.ICollection{T}</c> type.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>
		/// <see langword="true" /> if the specified type is a collection type; otherwise, <see langword="false" />.
		/// </returns>
		private static bool IsGenericCollectionType(System.Type type) {
			if (type.IsGenericType)
				return (type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.ICollection<>));
			return false;
		}

		/// <summary>
		/// Adds the specified new item to the specified collection if it is a generic collection that contains
		/// a single type of item.
		/// </summary>
		/// <param name="obj">The object to obtain the list from.</param>
		/// <param name="item">The item to add.</param>
		/// <returns>
		/// <see langword="true" /> if the item is successfully added to the collection;
		/// otherwise, <see langword="false" />.
		/// </returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "obj")]
		public static bool AddItem(object obj, object item) {
			return CollectionHelper.AddItem(obj as System.Collections.IList, item);
		}
		
		/// <summary>
		/// Adds the specified new item to the specified collection if it is a generic collection that contains
		/// a single type of item.
		/// </summary>
		/// <param name="list">The list to add to.</param>
		/// <param name="item">The item to add.</param>
		/// <returns>
		/// <see langword="true" /> if the item is successfully added to the collection;
		/// otherwise, <see langword="false" />.
		/// </returns>
		public static bool AddItem(System.Collections.IList list, object item) {
			if ((list != null) && (!list.IsFixedSize) && (!list.IsReadOnly)) {
				list.Add(item);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns a value indicating whether the currently specified collection is one to which new items
		/// may be added.
		/// </summary>
		/// <param name="obj">The object to obtain the list from.</param>
		/// <returns>
		/// <see langword="true" /> if the currently specified collection is one to which new items
		/// may be added; otherwise, <see langword="false" />.
		/// </returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "obj")]
		public static bool CanAddItem(object obj) {
			return CanAddItem(obj as System.Collections.IList);
		}
		
		/// <summary>
		/// Returns a value indicating whether the currently specified collection is one to which new items
		/// may be added.
		/// </summary>
		/// <param name="obj">The object to obtain the list from.</param>
		/// <param name="allowNull">Whether null is allowed.</param>
		/// <returns>
		/// <see langword="true" /> if the currently specified collection is one to which new items
		/// may be added; otherwise, <see langword="false" />.
		/// </returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "obj")]
		public static bool CanAddItem(object obj, bool allowNull) {
			return CanAddItem(obj as System.Collections.IList, allowNull);
		}
		
		/// <summary>
		/// Returns a value indicating whether the currently specified collection is one to which new items
		/// may be added.
		/// </summary>
		/// <param name="list">The list to add to.</param>
		/// <returns>
		/// <see langword="true" /> if the currently specified collection is one to which new items
		/// may be added; otherwise, <see langword="false" />.
		/// </returns>
		public static bool CanAddItem(System.Collections.IList list) {
			return CollectionHelper.CanAddItem(list, false);
		}
		
		/// <summary>
		/// Returns a value indicating whether the currently specified collection is one to which new items
		/// may be added.
		/// </summary>
		/// <param name="list">The list to add to.</param>
		/// <param name="allowNull">Whether null is allowed.</param>
		/// <returns>
		/// <see langword="true" /> if the currently specified collection is one to which new items
		/// may be added; otherwise, <see langword="false" />.
		/// </returns>
		public static bool CanAddItem(System.Collections.IList list, bool allowNull) {
			if ((list != null) && (!list.IsFixedSize) && (!list.IsReadOnly)) {
				if (allowNull)
					return true;
				Type itemType = GetListType(list);
				if (itemType != null) {
					if (itemType.IsValueType)
						return true;
					return (null != itemType.GetConstructor(System.Type.EmptyTypes));
				}
			}
			return false;
		}
		
		/// <summary>
		/// Creates a new item of the appropriate type to add to the specified collection, if the currently
		/// specified collection is one to which new items may be added.
		/// </summary>
		/// <param name="obj">The object to obtain the list from.</param>
		/// <returns>The item that may be added to the collection; otherwise, null.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "obj")]
		public static object CreateItem(object obj) {
			return CreateItem(obj as System.Collections.IList);
		}
		
		/// <summary>
		/// Creates a new item of the appropriate type to add to the specified collection, if the currently
		/// specified collection is one to which new items may be added.
		/// </summary>
		/// <param name="list">The list to add to.</param>
		/// <returns>The item that may be added to the collection; otherwise, null.</returns>
		public static object CreateItem(System.Collections.IList list) {
			if (list != null) {
				Type itemType = GetListType(list);
				if ((itemType != null) && ((itemType.IsValueType) || (null != itemType.GetConstructor(System.Type.EmptyTypes))))
					return Activator.CreateInstance(itemType);
			}
			return null;
		}

	}
}
