/*
 * Compares two sequences as multisets by counting the occurrences of each item in a dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.ExtendedMotorDatabase.Extensions
{
    /// <summary>
    /// List extensions
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Determines whether both sequences hold the same items, in any order.
        /// </summary>
        public static bool ScrambledEquals<T>(this IEnumerable<T> list1, IEnumerable<T> list2)
        {
            // Two null sequences count as equal. One null sequence against a non-null one does
            // not.
            if (list1 is null && list2 is null)
            {
                return true;
            }

            if (list1 is null || list2 is null)
            {
                return false;
            }

            // Key is the item, value is how many times it has been seen so far.
            var dictionary = new Dictionary<T, int>();
            // Duplicates are counted separately, so [a,a,b] and [a,b,b] are not equal.
            foreach (var item in list1)
            {
                if (dictionary.ContainsKey(item))
                {
                    dictionary[item]++;
                }
                else
                {
                    dictionary.Add(item, 1);
                }
            }

            // Each item of list2 uses up one count. An item never seen in list1 ends the check at
            // once.
            foreach (var item in list2)
            {
                if (dictionary.ContainsKey(item))
                {
                    dictionary[item]--;
                }
                else
                {
                    return false;
                }
            }

            // A nonzero count means the counts differ. For example, with [a,a] against [a], a is
            // left at 1 and the result is false.
            return dictionary.Values.All(c => c == 0);
        }
    }
}
