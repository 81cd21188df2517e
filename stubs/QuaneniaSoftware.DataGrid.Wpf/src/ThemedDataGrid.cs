// Stand-in for the vendor data grid library's ThemedDataGrid (a themed data grid); this one is the plain WPF DataGrid.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/datagrid", "QuaneniaSoftware.Windows.Controls.DataGrid")]

namespace QuaneniaSoftware.Windows.Controls.DataGrid
{
	public class ThemedDataGrid : System.Windows.Controls.DataGrid
	{
	}
}
