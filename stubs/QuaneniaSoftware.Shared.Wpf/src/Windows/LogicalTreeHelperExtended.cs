// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System.Collections;

namespace QuaneniaSoftware.Windows {

	/// <summary>Helpers for the logical tree.</summary>
	public static class LogicalTreeHelperExtended {

		/// <summary>
		/// Returns one enumerator over the given sources: an <see cref="IEnumerator"/> or <see cref="IEnumerable"/> gives
		/// its items, any other non-null object is itself an item.
		/// </summary>
		public static IEnumerator Merge(params object[] sources) {
			ArrayList items = new ArrayList();
			if (sources != null) {
				foreach (object source in sources) {
					IEnumerator enumerator = source as IEnumerator;
					IEnumerable enumerable = source as IEnumerable;
					if (enumerator != null) {
						while (enumerator.MoveNext())
							if (enumerator.Current != null) items.Add(enumerator.Current);
					}
					else if ((enumerable != null) && !(source is string)) {
						foreach (object item in enumerable)
							if (item != null) items.Add(item);
					}
					else if (source != null)
						items.Add(source);
				}
			}
			return items.GetEnumerator();
		}
	}
}
