namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Documents
{
    using System.Linq;
    using System.Windows.Controls;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Documents;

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

        /// <summary>
        /// Hands the chosen documents to the view model, which opens or prints them.
        /// </summary>
        private void OnDocuments_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext is DocumentExplorerViewModel viewModel)
            {
                viewModel.SelectedItems = ((DataGrid)sender).SelectedItems.Cast<object>().ToList();
            }
        }
    }
}
