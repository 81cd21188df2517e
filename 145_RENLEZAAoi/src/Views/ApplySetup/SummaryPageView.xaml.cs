using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.ApplySetup
{
    /// <summary>
    /// Interaction logic for SummaryPageView.xaml
    /// </summary>
    public partial class SummaryPageView : UserControl
    {
        /// <summary>
        /// Named controls from SummaryPageView.xaml stay null until InitializeComponent runs.
        /// </summary>
        public SummaryPageView()
        {
            this.InitializeComponent();
        }
    }
}
