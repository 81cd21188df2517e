using System;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	internal static class DoubleHelper {
		public static bool AreClose(double value1, double value2) {
			// Exact match first: equal infinities subtract to NaN and would fail the tolerance
			// test.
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
			// Returns false when nothing was removed, including null or empty lists.
			if (target != null && valuesToRemove != null && valuesToRemove.Count != 0) {
				// Walk backwards so RemoveAt shifts only already visited items.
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
	}
}
