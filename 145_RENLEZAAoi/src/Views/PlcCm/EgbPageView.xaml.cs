using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.PlcCm
{
    /// <summary>
    /// Interaction logic for EgbPageView.xaml
    /// </summary>
    public partial class EgbPageView : UserControl
    {
        /// <summary>
        /// Named controls from EgbPageView.xaml stay null until InitializeComponent runs.
        /// </summary>
        public EgbPageView()
        {
            this.InitializeComponent();
        }
    }
}
