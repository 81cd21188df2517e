namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Diagrams
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the NetworkOutputsView UserControl.
    /// </summary>
    public partial class NetworkOutputsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkOutputsView"/> class.
        /// </summary>
        public NetworkOutputsView()
        {
            // Loads the XAML for this diagram view. Named elements are unavailable until this
            // returns, so further setup must come after it.
            this.InitializeComponent();
        }
    }
}
