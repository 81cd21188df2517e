namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup
{
    using System.Windows.Controls;

    /// <summary>
    ///     Interaction logic for EncoderChannelView.xaml
    /// </summary>
    public partial class EncoderChannelView : UserControl
    {
        /// <summary>Initializes a new instance of the <see cref="EncoderChannelView" /> class.</summary>
        public EncoderChannelView()
        {
            // Builds the named parts declared in EncoderChannelView.xaml; EncoderView shows two
            // instances of this view.
            InitializeComponent();
        }
    }
}
