using System.Collections;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Virgo.Common.DriveControls.ViewModels;
using FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.Resources
{
    /// <summary>
    /// The parameter file editor's view templates; the application merges every exported dictionary at start.
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        public ExportedResources()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the page of the node picked in the navigation tree.
        /// </summary>
        private void OnNavigationItemSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (((FrameworkElement)sender).DataContext is ParFileNavigationViewModel navigation && e.NewValue is VisualStructure item)
                navigation.TreeItemSelected(item);
        }

        /// <summary>
        /// Hands the parameters picked in the macro panel to it, for the editor's add command.
        /// </summary>
        private void OnMacroParametersSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is MacroNavigationViewModel macro)
                macro.SelectedParameters = new ArrayList(((ListBox)sender).SelectedItems);
        }

        /// <summary>
        /// Passes keys to the editor while its parameter listing is shown (Delete removes the selected parameters).
        /// </summary>
        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is ParFileEditorViewModel editor && editor.Content is ListingViewModel)
                editor.KeyDownCommand.Execute(e);
        }
    }
}
