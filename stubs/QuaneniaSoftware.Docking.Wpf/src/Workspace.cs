// Stand-in for the vendor's docking library (QuaneniaSoftware.Docking.Wpf), which cannot be had: the
// workspace, the tool window containers and the docking window states, on plain WPF controls.
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Docking {

	/// <summary>The central area of a dock site, where the documents are shown (as tabs).</summary>
	public class Workspace : TabControl { }

	/// <summary>A group of tool windows docked on one side of the dock site (as tabs).</summary>
	public class ToolWindowContainer : TabControl { }

	/// <summary>Where a docking window is shown.</summary>
	public enum DockingWindowState {
		Docked,
		Document,
		AutoHide,
		Floating
	}
}
