/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace FenveZa.Comms.UI.Views
{
    /// <summary>
    /// Interaction logic for ProjectDeviceDiscoveryCommandPanelView.xaml
    /// </summary>
    public partial class ProjectDeviceDiscoveryCommandPanelView : UserControl
    {
        public ProjectDeviceDiscoveryCommandPanelView()
        {
            InitializeComponent();
        }
    }
}
