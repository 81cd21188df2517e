using System.Windows;
using QuaneniaSoftware.Windows.Controls.Ribbon;

namespace FenveZa.Virgo.Project.Drives.Dialogs;
/// <summary>
/// Interaction logic for NewDriveDialog.xaml
/// </summary>
public partial class NewDriveDialog : RibbonWindow
{
	/// <summary>
	/// Initialises a new instance of the <see cref="NewDriveDialog"/> class.
	/// </summary>
	public NewDriveDialog()
	{
		this.InitializeComponent();
	}

	/// <summary>
	/// Setting DialogResult closes the window when it was opened with ShowDialog.
	/// </summary>
	private void OnOk(object sender, RoutedEventArgs e)
	{
		this.DialogResult = true;
	}

	private void OnCancel(object sender, RoutedEventArgs e)
	{
		this.DialogResult = false;
	}
}
