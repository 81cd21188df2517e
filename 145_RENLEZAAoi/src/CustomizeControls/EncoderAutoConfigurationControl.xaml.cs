/*
 * Code-behind for a user control with no logic of its own: the constructor just loads its markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.CustomizeControls
{
    /// <summary>
    /// Interaction logic for EncoderAutoConfigurationControl.xaml
    /// </summary>
    public partial class EncoderAutoConfigurationControl : UserControl
    {
        public EncoderAutoConfigurationControl()
        {
            InitializeComponent();
        }
    }
}
