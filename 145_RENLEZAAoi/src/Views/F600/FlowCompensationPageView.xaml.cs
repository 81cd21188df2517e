/*
 * Code-behind for the flow compensation page control; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.F600
{
    /// <summary>
    /// Interaction logic for FlowCompensationPageView.xaml
    /// </summary>
    public partial class FlowCompensationPageView : UserControl
    {
        public FlowCompensationPageView()
        {
            InitializeComponent();
        }
    }
}
