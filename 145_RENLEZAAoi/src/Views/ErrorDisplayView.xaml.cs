using System.Windows.Controls;

namespace RENLEZA.Aoi.Views
{
    /// <summary>
    /// Interaction logic for ErrorDisplayView.xaml
    /// </summary>
    public partial class ErrorDisplayView : UserControl
    {
        /// <summary>
        /// Named controls from ErrorDisplayView.xaml stay null until InitializeComponent runs.
        /// </summary>
        public ErrorDisplayView()
        {
            this.InitializeComponent();
        }
    }
}
