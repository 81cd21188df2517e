// Stand-in for the vendor's docking library (QuaneniaSoftware.Docking.Wpf), which cannot be had:
// the advanced tab control, shown here as a plain tab control.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/docking", "QuaneniaSoftware.Windows.Controls.Docking")]

namespace QuaneniaSoftware.Windows.Controls.Docking {

	/// <summary>A tab control whose tabs can be closed and reordered.</summary>
	public class AdvancedTabControl : TabControl {
	}
}
