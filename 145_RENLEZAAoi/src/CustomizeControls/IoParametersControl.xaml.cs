using System.Windows.Controls;

namespace RENLEZA.Aoi.CustomizeControls
{
    /// <summary>
    /// Interaction logic for IoParametersControl.xaml
    /// </summary>
    public partial class IoParametersControl : UserControl
    {
        /// <summary>
        /// Builds the panel from its XAML; the control has no logic of its own.
        /// </summary>
        public IoParametersControl()
        {
            InitializeComponent();
        }

    }
}
