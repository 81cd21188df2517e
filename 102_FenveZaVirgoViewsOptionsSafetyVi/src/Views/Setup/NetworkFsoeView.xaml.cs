namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup
{
    using System.Windows.Controls;

    /// <summary>
    ///     A view for editing the FSoE compatibility configuration
    /// </summary>
    public partial class NetworkFsoeView : UserControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="NetworkFsoeView" /> class.
        /// </summary>
        public NetworkFsoeView()
        {
            // Builds the named parts declared in NetworkFsoeView.xaml, the input/output table and
            // the slave address editor.
            InitializeComponent();
        }
    }
}
