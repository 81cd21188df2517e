/*
 * Lets a KeyValuePair deconstruct into two variables, as in foreach (var (key, value) in dict).
 */
using System.Collections.Generic;

namespace FenveZa.Parameters.ExtensionMethods
{
	public static class KeyValuePairExtensionMethods
	{
		public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> kvp, out TKey key, out TValue value)
		{
			key = kvp.Key;
			value = kvp.Value;
		}
	}
}
