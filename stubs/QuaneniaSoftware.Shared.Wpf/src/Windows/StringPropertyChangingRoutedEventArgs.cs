// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the destination conflicts' identifier edit box (063) calls.
using System.Windows;

namespace QuaneniaSoftware.Windows {

	/// <summary>Event data for a string property about to change: the handler may alter the new value or cancel the change.</summary>
	public class StringPropertyChangingRoutedEventArgs : RoutedEventArgs {

		public StringPropertyChangingRoutedEventArgs(RoutedEvent routedEvent, string oldValue, string newValue) : base(routedEvent) {
			OldValue = oldValue;
			NewValue = newValue;
		}

		public string OldValue { get; }

		public string NewValue { get; set; }

		public bool Cancel { get; set; }
	}
}
