// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a ribbon tab
// is a tab item whose label is its header.
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>A ribbon tab holding groups.</summary>
	public class Tab : TabItem {

		public string Label {
			get { return Header as string; }
			set { Header = value; }
		}
	}
}
