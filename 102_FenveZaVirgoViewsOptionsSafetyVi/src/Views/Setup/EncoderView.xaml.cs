namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup
{
    using System.Windows.Controls;

    /// <summary>
    ///     Interaction logic for EncoderView.xaml
    /// </summary>
    public partial class EncoderView : UserControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="EncoderView" /> class.
        /// </summary>
        public EncoderView()
        {
            // Builds the named parts declared in EncoderView.xaml, the two encoder channels and
            // the common setup list.
            InitializeComponent();
        }
    }
}
