// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: the ribbon
// is shown as a plain tab control, one tab item per ribbon tab.
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Ribbon {

	/// <summary>The ribbon bar of a window; its tabs are its items.</summary>
	public class Ribbon : TabControl {

		public ItemCollection Tabs => Items;

		/// <summary>Whether the ribbon is shown minimised; kept only as a value here.</summary>
		public bool IsMinimized { get; set; }
	}
}
