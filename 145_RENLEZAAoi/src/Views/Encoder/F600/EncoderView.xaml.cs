using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Encoder.F600
{
    /// <summary>
    /// Interaction logic for EncoderView.xaml
    /// </summary>
    public partial class EncoderView : UserControl
    {
        /// <summary>
        /// InitializeComponent creates the XAML-defined tree; named fields stay null until then.
        /// </summary>
        public EncoderView()
        {
            InitializeComponent();
        }
    }
}
