using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Speed.S100
{
    /// <summary>
    /// Interaction logic for SpeedPageView.xaml
    /// </summary>
    public partial class SpeedPageView : UserControl
    {
        /// <summary>
        /// Named controls from SpeedPageView.xaml stay null until InitializeComponent runs.
        /// </summary>
        public SpeedPageView()
        {
            this.InitializeComponent();
        }
    }
}
