namespace FenveZa.GuidedSetup.Shared.ExtensionMethods
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one, in order.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Replaces the collection's items with the given ones.
        /// </summary>
        public static void Reset<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            collection.Clear();
            collection.AddRange(items);
        }
    }
}
