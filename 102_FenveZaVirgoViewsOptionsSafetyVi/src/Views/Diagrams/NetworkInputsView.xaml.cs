namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Diagrams
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the NetworkInputsView UserControl.
    /// </summary>
    public partial class NetworkInputsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkInputsView"/> class.
        /// </summary>
        public NetworkInputsView()
        {
            // Loads the XAML for this diagram view. Named elements stay null until this call
            // returns, so later setup must follow it.
            this.InitializeComponent();
        }
    }
}
