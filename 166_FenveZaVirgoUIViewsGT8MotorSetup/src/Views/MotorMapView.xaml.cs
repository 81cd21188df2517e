using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.Views
{
    /// <summary>
    /// Interaction logic for MotorMapView.xaml
    /// </summary>
    public partial class MotorMapView : UserControl
    {
        /// <summary>
        /// Initialise the MotorMapView
        /// </summary>
        public MotorMapView()
        {
            // Loads the named elements declared in the XAML, such as the compatibility warning
            // panel and the advanced parameter panel.
            this.InitializeComponent();
        }
    }
}
