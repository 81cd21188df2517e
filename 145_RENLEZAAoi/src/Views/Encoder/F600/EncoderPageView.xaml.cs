using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Encoder.F600
{
    /// <summary>
    /// Interaction logic for EncoderPageView.xaml
    /// </summary>
    public partial class EncoderPageView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML markup; named elements are null until it runs.
        /// </summary>
        public EncoderPageView()
        {
            InitializeComponent();
        }
    }
}
