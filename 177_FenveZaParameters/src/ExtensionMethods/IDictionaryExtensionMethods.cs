/*
 * Lookup helpers for any IDictionary. TryGetValue decides, so a present key returns its stored
 * value even if that equals default; an absent key yields default(TValue) or the caller's
 * fallback.
 */
using System.Collections.Generic;

namespace FenveZa.Parameters.ExtensionMethods
{
    public static class IDictionaryExtensionMethods
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            if (dict.TryGetValue(key, out var value))
            {
                return value;
            }

            return default(TValue);
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue defaultValue)
        {
            if (dict.TryGetValue(key, out var value))
            {
                return value;
            }

            return defaultValue;
        }
    }
}
