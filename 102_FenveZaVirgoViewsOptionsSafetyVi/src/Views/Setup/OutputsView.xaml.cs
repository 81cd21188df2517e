using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagrams;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup
{
    /// <summary>
    ///     Interaction logic for the outputs view which has three tabs: Hardware IO, non-safe outputs and network outputs
    /// </summary>
    public partial class OutputsView : UserControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="OutputsView" /> class.
        /// </summary>
        public OutputsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the view model's selected diagram in step with the visible tab, for tabs whose
        /// DataContext is a diagram view model.
        /// </summary>
        private void OnTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles, so selection changes in child selectors inside a tab can
            // also arrive here; the casts filter those out.
            var tabControl = sender as TabControl;
            if (tabControl != null)
            {
                var tabItem = tabControl.SelectedItem as TabItem;
                var viewModel = tabControl.DataContext as OutputsViewModel;

                if (tabItem != null && viewModel != null)
                {
                    var diagramViewModel = tabItem.DataContext as DiagramViewModelBase;
                    // Tabs without a diagram view model leave the previous selection in place
                    // rather than clearing it.
                    if (diagramViewModel != null)
                    {
                        viewModel.SelectedDiagram = diagramViewModel;
                    }
                }
            }
        }
    }
}
