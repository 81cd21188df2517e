using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.F600
{
    /// <summary>
    /// Interaction logic for StartStopPageView.xaml
    /// </summary>
    public partial class StartStopPageView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML markup; named elements are null until it runs.
        /// </summary>
        public StartStopPageView()
        {
            InitializeComponent();
        }
    }
}
