/*
 * Compares doubles with a fixed absolute tolerance and uses that test to search, prune and extend
 * WPF DoubleCollections. ContainsValue is the shared membership check behind both RemoveValues and
 * Merge, and the remaining methods pass to these.
 */
using System;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	internal static class DoubleHelper {
		public static bool AreClose(double value1, double value2) {
			// The exact test comes first because two equal infinities subtract to NaN, which fails
			// the tolerance check.
			if (value1 == value2) {
				return true;
			}
			return Math.Abs(value1 - value2) < 1E-11;
		}

		public static bool ContainsValue(DoubleCollection collection, double value) {
			if (collection != null) {
				DoubleCollection.Enumerator enumerator = collection.GetEnumerator();
				try {
					while (enumerator.MoveNext()) {
						double current = (double)enumerator.Current;
						if (AreClose(current, value)) {
							return true;
						}
					}
				} finally {
					((IDisposable)enumerator).Dispose();
				}
			}
			return false;
		}

		public static bool RemoveValues(DoubleCollection target, DoubleCollection valuesToRemove) {
			bool result = false;
			// An empty removal set skips the scan, and the result is true only if at least one
			// element was removed.
			if (target != null && valuesToRemove != null && valuesToRemove.Count != 0) {
				// Walking from the end keeps RemoveAt from shifting indices not yet visited;
				// removing index 2 of 4 leaves 0 and 1 in place.
				int index = target.Count - 1;
				while (index >= 0) {
					if (ContainsValue(valuesToRemove, target[index])) {
						target.RemoveAt(index);
						result = true;
					}
					index--;
				}
			}
			return result;
		}

		// Other names callers use.
		public static bool AlmostEquals(double value1, double value2) => AreClose(value1, value2);

		public static bool Contains(DoubleCollection collection, double value) => ContainsValue(collection, value);

		public static bool AreClose(DoubleCollection collection, double value) => ContainsValue(collection, value);

		/// <summary>Adds to <paramref name="target"/> the values of <paramref name="values"/> it does not hold yet.</summary>
		public static void Merge(DoubleCollection target, DoubleCollection values) {
			if (target == null || values == null)
				return;
			foreach (double value in values) {
				// The check runs against target as it grows, so close duplicates within values are
				// added only once.
				if (!ContainsValue(target, value))
					target.Add(value);
			}
		}

		public static void Union(DoubleCollection target, DoubleCollection values) => Merge(target, values);
	}
}
