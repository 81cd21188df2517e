// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System.Collections;
using System.Windows;

namespace QuaneniaSoftware.Windows {

	/// <summary>Event data for a change of an <see cref="IEnumerable"/> property.</summary>
	public class IEnumerablePropertyChangedRoutedEventArgs : RoutedPropertyChangedEventArgs<IEnumerable> {

		public IEnumerablePropertyChangedRoutedEventArgs(RoutedEvent routedEvent, IEnumerable oldValue, IEnumerable newValue) : base(oldValue, newValue, routedEvent) {
		}
	}
}
