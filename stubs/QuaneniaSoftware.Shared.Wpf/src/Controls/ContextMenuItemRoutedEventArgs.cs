// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System.Windows;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls {

	/// <summary>Event data that carries a context menu the handlers may change or replace.</summary>
	public class ContextMenuItemRoutedEventArgs : RoutedEventArgs {

		public ContextMenuItemRoutedEventArgs(ContextMenu item, RoutedEvent routedEvent, object source) : base(routedEvent, source) {
			this.Item = item;
		}

		/// <summary>The context menu.</summary>
		public ContextMenu Item { get; set; }
	}
}
