// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
namespace QuaneniaSoftware.Windows.Media.Animation {

	/// <summary>Chooses the transition used when content changes (no member is called by the parts built so far).</summary>
	public class TransitionSelector {
	}
}
