using System.Windows.Controls;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Views
{
    /// <summary>
    /// The Drive Setup view: shows <see cref="ViewModels.DriveSetupViewModel"/> (through the template in
    /// the exported resources) in the drive setup workspace.
    /// </summary>
    public partial class DriveSetupView : UserControl
    {
        public DriveSetupView()
        {
            InitializeComponent();
        }
    }
}
