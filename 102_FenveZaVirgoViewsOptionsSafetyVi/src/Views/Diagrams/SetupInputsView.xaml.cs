namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Diagrams
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the SetupInputsView UserControl.
    /// </summary>
    public partial class SetupInputsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetupInputsView"/> class.
        /// </summary>
        public SetupInputsView()
        {
            // Loads the XAML for this diagram view. Named elements are null before this call, so
            // setup must go below it.
            this.InitializeComponent();
        }
    }
}
