/*
 * Connects two TreeListBox controls, ProjectTreeListBox and SelectedDriveTreeListBox, to a
 * ProjectTreeViewModel taken from the DataContext. Selection, focus, context-menu, double-click,
 * Enter, F2 and mouse-up events are turned into view model calls. Two fields are shared by the
 * handlers: the last selected item, and the list box that last got focus. The focus handlers
 * compare the current selection with the stored item, so a list box gaining focus reports its
 * selection only when it differs. The context menu handler passes the focused list box on to the
 * view model.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Grids;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Devices;
using FenveZa.Virgo.Project.ProjectTree.ViewModels;
using NLog;

namespace FenveZa.Virgo.Project.ProjectTree.Views
{
    public partial class ProjectTreeView
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        private ProjectTreeViewModel _viewModel;
        private object _selectedTreeViewItem;
        private TreeListBox _selectedTree;

        public ProjectTreeView()
        {
            // The handler is attached before InitializeComponent, so a DataContext assigned while
            // the XAML loads is still captured.
            DataContextChanged += OnDataContextChanged;
            InitializeComponent();
        }
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any DataContext that is not a ProjectTreeViewModel sets the field to null, and the
            // handlers then skip their view model calls.
            _viewModel = e.NewValue as ProjectTreeViewModel;
        }
        private void TreeListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Only the first added item is used. A deselection, or an item that is not a
            // VisualStructure, yields null.
            VisualStructure treeItem = e.AddedItems.Count > 0 ? e.AddedItems[0] as VisualStructure : null;
            // The item is stored before the view model check, so the focus comparisons and the
            // mouse-up expansion stay current even without a view model.
            _selectedTreeViewItem = treeItem;

            if (_viewModel == null)
            {
                return;
            }

            Logger.Info("Selected item changed to '{0}'", treeItem == null ? "null" : treeItem.ToString());
            _viewModel?.SelectedItemChanged(treeItem);
            // The event is marked handled only after the view model has been notified.
            e.Handled = true; 
        }
        private void OnTreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (sender is Grid grid)
            {
                // The Grid's ContextMenu is assumed to be non-null when the sender is a Grid.
                grid.ContextMenu.IsOpen = false;
            }

            // The walk climbs from the element under the mouse to the enclosing TreeListBoxItem
            // and ends with null at the top of the visual tree.
            DependencyObject dependencyObject = Mouse.DirectlyOver as DependencyObject;
            while (dependencyObject != null && !(dependencyObject is TreeListBoxItem))
            {
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }

            if (dependencyObject is TreeListBoxItem treeViewItem)
            {
                if (treeViewItem.Content is VisualStructure treeItem)
                {
                    _viewModel?.PopulateContextMenuItems(_selectedTree, treeItem.DataObject);
                    return;
                }
            }
            // When the click is outside any item, items are populated with a null object, but only
            // if the view model already has commands.
            if (_viewModel?.ContextMenuItemCommands?.Any() == true)
            {
                _viewModel.PopulateContextMenuItems(_selectedTree, null);
            }
        }
        private void OnTreeViewItem_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is TreeListBox treeListBox)
            {
                // Folder rows return without marking the event handled, so the double-click keeps
                // its normal routing.
                if (treeListBox.SelectedItem is IProjectFolderVisualStructure)
                {
                    return;
                }
                TryExecuteSelectedItem(treeListBox);
                e.Handled = true;
            }
        }
        private void TreeListBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TreeListBox treeListBox)
            {
                if (treeListBox.SelectedItem is IProjectFolderVisualStructure)
                {
                    return;
                }
                // Only Return triggers execution, and other keys pass through untouched.
                if (e.Key == Key.Return)
                {
                    TryExecuteSelectedItem(treeListBox);
                    e.Handled = true;
                }
            }
        }
        private void OnTreeViewItemKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TreeListBox treeListBox)
            {
                // Allow the user to rename an object using the F2 key.
                if (e.Key == Key.F2)
                {
                    // F2 is consumed even when the selection cannot be renamed.
                    e.Handled = true;
                    if (treeListBox.SelectedItem is VisualStructure visualStructure
                        && visualStructure.DataObject is IRenamable renamable)
                    {
                        _viewModel?.RenameObject(renamable);
                    }
                }
            }
        }
        private void TreeListBox_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // This uses the stored selection rather than the sender's, and it expands device rows
            // only.
            if (_selectedTreeViewItem is VisualStructure item && item.DataObject is IDevice)
            {
                item.IsExpanded = true;
            }
        }
        private void ProjectTreeListBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // This records the focused list box as the target for context menu population.
            _selectedTree = ProjectTreeListBox;
            if (ProjectTreeListBox.SelectedItem != _selectedTreeViewItem)
            {
                _selectedTreeViewItem = ProjectTreeListBox.SelectedItem;
                _viewModel?.SelectedItemChanged(_selectedTreeViewItem);
            }
        }

        private void TreeListBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            _selectedTree = SelectedDriveTreeListBox;
            if (SelectedDriveTreeListBox.SelectedItem != _selectedTreeViewItem)
            {
                _selectedTreeViewItem = SelectedDriveTreeListBox.SelectedItem;
                _viewModel?.SelectedItemChanged(_selectedTreeViewItem);
            }
        }

        /// <summary>
        /// Both a null list box and a selection that is not a VisualStructure are ignored.
        /// </summary>
        private void TryExecuteSelectedItem(TreeListBox tlb)
        {
            if (_viewModel == null)
            {
                return;
            }

            if (tlb?.SelectedItem is VisualStructure treeItem)
            {
                _viewModel.ExecuteDoubleClickedTreeItem(treeItem);
            }
        }
    }
}
