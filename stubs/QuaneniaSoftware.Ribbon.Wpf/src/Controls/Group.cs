// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a ribbon
// group is a headed list of controls whose label is its header.
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>A labelled group of ribbon controls within a tab.</summary>
	public class Group : HeaderedItemsControl {

		public string Label {
			get { return Header as string; }
			set { Header = value; }
		}
	}
}
