/*
 * Pushes the tab control's selection into the bound view model: when the newly selected tab's data
 * context is a diagram view model, that diagram becomes the view model's selected diagram.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagrams;
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup
{
    /// <summary>
    /// Interaction logic for InputsView.xaml
    /// </summary>
    public partial class InputsView : UserControl
    {
        //Constructors

        public InputsView()
        {
            InitializeComponent();
        }

        //Event Handlers

        private void OnTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is TabControl tabControl)
            {
                var viewModel = tabControl.DataContext as InputsViewModel;
                var tabItem = tabControl.SelectedItem as TabItem;

                // A selection with no inputs view model, or whose tab holds no diagram, leaves the
                // selected diagram as it was.
                if (viewModel != null && tabItem != null && tabItem.DataContext is DiagramViewModelBase selectedDiagramModel)
                {
                    viewModel.SelectedDiagram = selectedDiagramModel;
                }
            }
        }
    }
}
