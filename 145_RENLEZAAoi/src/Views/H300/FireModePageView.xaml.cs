using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.H300
{
    /// <summary>
    /// Interaction logic for FireModePageView.xaml
    /// </summary>
    public partial class FireModePageView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named child controls exist only after it returns.
        /// </summary>
        public FireModePageView()
        {
            InitializeComponent();
        }
    }
}
