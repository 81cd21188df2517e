/*
 * Inserts an item into an already sorted ObservableCollection before the first element that
 * compares greater, which keeps the order without a re-sort; if no element is greater, the item is
 * appended.
 */
namespace RENLEZA.Aoi.ExtensionMethods
{
    using System;
    using System.Collections.ObjectModel;

    public static class ObservableCollectionExtensions
    {
        public static void InsertSorted<T>(this ObservableCollection<T> collection, T item, Comparison<T> comparison)
        {
            if (collection.Count == 0)
            {
                collection.Add(item);
                return;
            }

            var add = true;

            for (var i = 0; i < collection.Count; i++)
            {
                // Only a strictly greater element stops the scan, so equal items go after existing
                // ones in the order they arrived.
                if (comparison(collection[i], item) >= 1)
                {
                    collection.Insert(i, item);
                    add = false;
                    break;
                }
            }

            if (add)
            {
                collection.Add(item);
            }
        }
    }
}
