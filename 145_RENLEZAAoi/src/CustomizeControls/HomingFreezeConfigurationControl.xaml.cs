/*
 * Code-behind for a user control that adds no behavior; its constructor only loads the markup via
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.CustomizeControls
{
    /// <summary>
    /// Interaction logic for HomingFreezeConfigurationControl.xaml
    /// </summary>
    public partial class HomingFreezeConfigurationControl : UserControl
    {
        public HomingFreezeConfigurationControl()
        {
            InitializeComponent();
        }
    }
}
