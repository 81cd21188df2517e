/*
 * Code-behind for the functions list: double-clicking a list item whose DataContext is a
 * FunctionTemplate asks that template to add its function to the FunctionsViewModel, except when
 * the click started inside a button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup {
	/// <summary>
	/// Interaction logic for FunctionsView.xaml
	/// </summary>
	public partial class FunctionsView : UserControl {
		public FunctionsView() {
			InitializeComponent();
		}

		private void FunctionsListView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e) {
			// Double-clicks from within a Button are ignored and left unhandled.
			if (GetParentFromVisualTree(e.OriginalSource) != null) {
				return;
			}

			if (DataContext is FunctionsViewModel viewModel && e.OriginalSource is FrameworkElement source && source.DataContext is FunctionTemplate functionTemplate) {
				functionTemplate.DoAddFunction(viewModel);
				// Marking the event handled stops it from routing further after the function was
				// added.
				e.Handled = true;
			}
		}

		/// <summary>
		/// Walks up the visual tree from the click source to the nearest Button and returns it, or
		/// null if none; a source that is not a UIElement yields null at once.
		/// </summary>
		private static DependencyObject GetParentFromVisualTree(object source) {
			DependencyObject parent = source as UIElement;
			while (parent != null && !(parent is Button)) {
				parent = VisualTreeHelper.GetParent(parent);
			}
			return parent;
		}
	}
}
