// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
namespace QuaneniaSoftware.Windows {

	/// <summary>An element that can take logical children added by a collection it owns.</summary>
	public interface ILogicalParent {
		void AddLogicalChild(object child);
		void RemoveLogicalChild(object child);
	}
}
