using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Diagnostics
{
    /// <summary>
    /// Interaction logic for FunctionValuesView.xaml
    /// </summary>
    public partial class FunctionValuesView : UserControl
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public FunctionValuesView()
        {
            // InitializeComponent must run first, because it creates the node tree and the
            // parameter grid that the view shows.
            this.InitializeComponent();
        }

        /// <summary>
        /// The node chosen in the tree is the view model's selected node, whose parameters the grid lists.
        /// </summary>
        private void OnOrderedNodesSelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.DataContext is ViewModels.Diagnostics.FunctionValuesViewModel viewModel && e.NewValue is ViewModels.Diagnostics.IDiagnosticsNode node)
            {
                viewModel.SelectedNode = node;
            }
        }
    }
}
