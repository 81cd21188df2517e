// Stand-in for the vendor's shared library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// the collection helper that adds several items at once.
using System.Collections.Generic;

namespace QuaneniaSoftware.Windows.Extensions {

	/// <summary>Extension methods for collections.</summary>
	public static class CollectionExtensions {

		/// <summary>Adds each of the items to the collection, in order.</summary>
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items) {
			foreach (var item in items)
				collection.Add(item);
		}
	}
}
