/*
 * WPF user control code-behind that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.PlcCm
{
    /// <summary>
    /// Interaction logic for BallScrewLinearSlidePageView.xaml
    /// </summary>
    public partial class BallScrewLinearSlidePageView : UserControl
    {
        public BallScrewLinearSlidePageView()
        {
            // Named XAML elements stay null until this runs.
            this.InitializeComponent();
        }
    }
}
