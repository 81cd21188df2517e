/*
 * Extension methods that compare dictionaries by key set and by content. DictionaryEquals checks
 * the counts first, then looks up each key of the first dictionary in the second and compares the
 * two values, recursing when both values are themselves dictionaries with the same key and value
 * types.
 */
using System.Collections.Generic;

namespace FenveZa.Common.Collections.Generic
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Stops at the first key the dictionary lacks and returns false; an empty key sequence
        /// returns true.
        /// </summary>
        public static bool ContainsAllKeys<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<TKey> keys)
        {
            foreach (TKey key in keys)
            {
                if (!dictionary.ContainsKey(key))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool DictionaryEquals<TKey, TValue>(this IDictionary<TKey, TValue> dictionary1, IDictionary<TKey, TValue> dictionary2)
        {
            // With equal counts, finding every key of the first dictionary in the second means
            // both hold the same key set under their key comparison, so no reverse pass is needed.
            if (dictionary1.Keys.Count != dictionary2.Keys.Count)
            {
                return false;
            }

            foreach (KeyValuePair<TKey, TValue> kvp1 in dictionary1)
            {
                TValue val1 = kvp1.Value;
                TValue val2 = default(TValue);
                if (!dictionary2.TryGetValue(kvp1.Key, out val2))
                {
                    return false;
                }

                IDictionary<TKey, TValue> idict1 = val1 as IDictionary<TKey, TValue>;
                IDictionary<TKey, TValue> idict2 = val2 as IDictionary<TKey, TValue>;
                if(idict1 != null && idict2 != null)
                {
                    if(!DictionaryEquals(idict1, idict2))
                    {
                        return false;
                    }
                    continue;
                }

                // object.Equals treats two nulls as equal and otherwise calls the first value's
                // Equals, so reference types without an override compare by identity.
                if (!object.Equals(val1, val2))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
