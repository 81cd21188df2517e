/*
 * Code-behind that only loads the version migration view's XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.VersionMigration {
	/// <summary>
	/// Interaction logic for VersionMigrationView.xaml
	/// </summary>
	public partial class VersionMigrationView : UserControl {
		public VersionMigrationView() {
			InitializeComponent();
		}
	}
}
