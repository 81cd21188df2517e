/*
 * Helpers for bulk add, filtered removal and replacing all items; on an ObservableCollection each
 * item goes through Add or Remove, so one change notification is raised per item.
 */
namespace RENLEZA.Aoi.ExtensionMethods
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Extension methods for collections
    /// </summary>
    internal static class CollectionExtensions
    {
        internal static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> list)
        {
            // A null source adds nothing rather than throwing.
            if (list == null)
            {
                return;
            }

            foreach (var item in list)
            {
                collection.Add(item);
            }
        }

        public static void RemoveAll<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            if (predicate == null)
            {
                return;
            }

            // ToList takes a snapshot of the matches first, so removing items does not change the
            // collection while it is still being enumerated.
            foreach (var item in collection.Where(predicate).ToList())
            {
                collection.Remove(item);
            }
        }

        internal static void Reset<T>(this ObservableCollection<T> collection, IEnumerable<T> list)
        {
            // Clears first, so a null list leaves the collection empty.
            collection.Clear();
            collection.AddRange(list);
        }
    }
}
