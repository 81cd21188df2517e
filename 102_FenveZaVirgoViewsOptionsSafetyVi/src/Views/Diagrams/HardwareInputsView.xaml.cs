namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Diagrams
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the HardwareInputsView UserControl.
    /// </summary>
    public partial class HardwareInputsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareInputsView"/> class.
        /// </summary>
        public HardwareInputsView()
        {
            // Loads the XAML for this diagram view. Code that touches named elements must run
            // after this call returns.
            this.InitializeComponent();
        }
    }
}
