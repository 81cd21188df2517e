using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Encoder.PlcCm
{
    /// <summary>
    /// Interaction logic for EncoderPageView.xaml
    /// </summary>
    public partial class EncoderPageView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named child controls exist only after it returns.
        /// </summary>
        public EncoderPageView()
        {
            InitializeComponent();
        }
    }
}
