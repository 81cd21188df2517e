/*
 * Code-behind that keeps the OutputsViewModel's SelectedDiagram in step with the tab the user
 * selects.
 */
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagrams;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup {
	/// <summary>
	/// Interaction logic for OutputsView.xaml
	/// </summary>
	public partial class OutputsView : UserControl {
		public OutputsView() {
			InitializeComponent();
		}

		private void OnTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (sender is TabControl tabControl && tabControl.SelectedItem is TabItem activeTab && tabControl.DataContext is OutputsViewModel outputsViewModel) {
				// A selected tab whose DataContext is not a diagram view model leaves the previous
				// SelectedDiagram in place.
				if (activeTab.DataContext is DiagramViewModelBase diagramViewModel) {
					outputsViewModel.SelectedDiagram = diagramViewModel;
				}
			}
		}
	}
}
