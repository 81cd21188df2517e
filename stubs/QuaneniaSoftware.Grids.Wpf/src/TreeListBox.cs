// Stand-in for the vendor grids library's TreeListBox (a tree list control); this one is a plain WPF ListBox
// that lists its items without nesting.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/grids", "QuaneniaSoftware.Windows.Controls.Grids")]

namespace QuaneniaSoftware.Windows.Controls.Grids
{
	public class TreeListBox : ListBox
	{
		protected override DependencyObject GetContainerForItemOverride()
		{
			return new TreeListBoxItem();
		}

		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return item is TreeListBoxItem;
		}
	}
}
