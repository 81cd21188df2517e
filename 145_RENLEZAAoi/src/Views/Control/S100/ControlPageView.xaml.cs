using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Control.S100
{
    /// <summary>
    /// Interaction logic for ControlPageView.xaml
    /// </summary>
    public partial class ControlPageView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named child controls exist only after it returns.
        /// </summary>
        public ControlPageView()
        {
            InitializeComponent();
        }
    }
}
