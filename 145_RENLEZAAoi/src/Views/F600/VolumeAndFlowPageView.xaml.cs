using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.F600
{
    /// <summary>
    /// Interaction logic for VolumeAndFlowPageView.xaml
    /// </summary>
    public partial class VolumeAndFlowPageView : UserControl
    {
        /// <summary>
        /// InitializeComponent creates the XAML-defined tree; named fields stay null until then.
        /// </summary>
        public VolumeAndFlowPageView()
        {
            InitializeComponent();
        }
    }
}
