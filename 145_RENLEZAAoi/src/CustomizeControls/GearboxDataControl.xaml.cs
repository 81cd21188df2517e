using System.Windows.Controls;

namespace RENLEZA.Aoi.CustomizeControls
{
    /// <summary>
    /// Interaction logic for GearboxDataControl.xaml
    /// </summary>
    public partial class GearboxDataControl : UserControl
    {
        /// <summary>
        /// Builds the panel from its XAML; the control has no logic of its own.
        /// </summary>
        public GearboxDataControl()
        {
            InitializeComponent();
        }
    }
}
