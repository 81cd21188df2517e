// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Media {

	/// <summary>An element that can take visual children added by a collection it owns.</summary>
	public interface IVisualParent {
		void AddVisualChild(Visual child);
		void RemoveVisualChild(Visual child);
	}
}
