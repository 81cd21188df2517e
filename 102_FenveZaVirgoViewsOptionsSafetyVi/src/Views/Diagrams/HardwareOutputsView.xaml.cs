namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Diagrams
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the HardwareOutputsView UserControl.
    /// </summary>
    public partial class HardwareOutputsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareOutputsView"/> class.
        /// </summary>
        public HardwareOutputsView()
        {
            // Loads the XAML for this diagram view. Code that touches named elements must run
            // after this call returns.
            this.InitializeComponent();
        }
    }
}
