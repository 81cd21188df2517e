using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Welcome.S100
{
    /// <summary>
    /// Interaction logic for WelcomePageView.xaml
    /// </summary>
    public partial class WelcomePageView : UserControl
    {
        /// <summary>
        /// Named controls from WelcomePageView.xaml stay null until InitializeComponent runs.
        /// </summary>
        public WelcomePageView()
        {
            this.InitializeComponent();
        }
    }
}
