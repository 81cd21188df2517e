// Stand-in for the vendor data grid contrib library's ThemedDataGrid (a themed data grid), for XAML that names
// assembly QuaneniaSoftware.DataGrid.Contrib.Wpf; this one is the plain WPF DataGrid.
namespace QuaneniaSoftware.Windows.Controls.DataGrid
{
	public class ThemedDataGrid : System.Windows.Controls.DataGrid
	{
	}
}
