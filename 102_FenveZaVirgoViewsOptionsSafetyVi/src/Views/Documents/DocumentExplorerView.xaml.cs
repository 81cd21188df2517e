namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Documents
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the DocumentExplorer UserControl.
    /// </summary>
    public partial class DocumentExplorerView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentExplorerView"/> class.
        /// </summary>
        public DocumentExplorerView()
        {
            // Loads the XAML and connects its elements. Code added here that uses named elements
            // must come after this call.
            this.InitializeComponent();
        }
    }
}
