/*
 * WPF user control whose constructor only loads its markup-defined content.
 */
namespace FenveZa.Virgo.Drive.FirmwareTransfer.Views {

    /// <summary>
    /// StartSafetyView
    /// </summary>
    public partial class StartSafetyView : System.Windows.Controls.UserControl {

        public StartSafetyView() {
            // Loads the paired XAML; without it the control shows nothing.
            InitializeComponent();
        }
    }
}
