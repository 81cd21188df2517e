using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Encoder.PlcCm
{
    /// <summary>
    /// Interaction logic for EncoderView.xaml
    /// </summary>
    public partial class EncoderView : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the XAML content; child controls are unavailable before this
        /// call.
        /// </summary>
        public EncoderView()
        {
            InitializeComponent();
        }
    }
}
