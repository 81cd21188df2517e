using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Extensions
{
	public static class ListExtensions
	{
		/// <summary>
		/// Compares two IEnumerable items to determine if every item is present in both, doesn't care about order.
		/// </summary>
		/// <typeparam name="T">Type of IEnumerable</typeparam>
		/// <param name="list1">First IEnumerable</param>
		/// <param name="list2">Second IEnumerable</param>
		public static bool ScrambledEquals<T>(this IEnumerable<T> list1, IEnumerable<T> list2)
		{
			if (list1 == null && list2 == null) return true;
			else if (list1 == null || list2 == null) return false;

			// Counts each item, so duplicates must match in number: {1,1,2} equals {2,1,1} but not
			// {1,2,2}. A null element throws, since Dictionary keys cannot be null.
			Dictionary<T, int> tracker = new Dictionary<T, int>();

			foreach (var item in list1)
			{
				if (tracker.ContainsKey(item))
				{
					tracker[item]++;
				}
				else
				{
					tracker.Add(item, 1);
				}
			}

			foreach (var item in list2)
			{
				if (tracker.ContainsKey(item))
				{
					tracker[item]--;
				}
				else
				{
					// An item that list1 never held fails at once.
					return false;
				}
			}

			// A count left above zero means list1 had an item that list2 lacked.
			return tracker.Values.All(count => count == 0);
		}
	}
}
