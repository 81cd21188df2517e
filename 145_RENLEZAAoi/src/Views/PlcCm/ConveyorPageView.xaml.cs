using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.PlcCm
{
    /// <summary>
    /// Interaction logic for ConveyorPageView.xaml
    /// </summary>
    public partial class ConveyorPageView : UserControl
    {
        /// <summary>
        /// Named controls from ConveyorPageView.xaml stay null until InitializeComponent runs.
        /// </summary>
        public ConveyorPageView()
        {
            this.InitializeComponent();
        }
    }
}
