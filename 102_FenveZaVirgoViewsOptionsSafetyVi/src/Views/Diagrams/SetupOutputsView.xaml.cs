namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Diagrams
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the SetupOutputsView UserControl.
    /// </summary>
    public partial class SetupOutputsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetupOutputsView"/> class.
        /// </summary>
        public SetupOutputsView()
        {
            // Loads the XAML for this diagram view. Any constructor code using named elements has
            // to come after this call.
            this.InitializeComponent();
        }
    }
}
