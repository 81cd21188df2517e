using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.PlcCm
{
    /// <summary>
    /// Interaction logic for CyclicDataPageView.xaml
    /// </summary>
    public partial class CyclicDataPageView : UserControl
    {
        /// <summary>
        /// Named controls from CyclicDataPageView.xaml stay null until InitializeComponent runs.
        /// </summary>
        public CyclicDataPageView()
        {
            this.InitializeComponent();
        }
    }
}
