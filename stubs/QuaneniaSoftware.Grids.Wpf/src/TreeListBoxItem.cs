// Stand-in for the vendor grids library's TreeListBoxItem (a row of a TreeListBox); this one is a plain WPF ListBoxItem.
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Grids
{
	public class TreeListBoxItem : ListBoxItem
	{
	}
}
