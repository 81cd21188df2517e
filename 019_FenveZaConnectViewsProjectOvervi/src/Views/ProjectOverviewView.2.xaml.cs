using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.ViewModels;
using NLog;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace FenveZa.Connect.Views.ProjectOverview.Views
{
    /// <summary>
    /// This class provides all the code required to support the ProjectOverviewView.
    /// </summary>
    public partial class ProjectOverviewView
    {
        #region Member variables
        /// <summary>
        /// Only set when the DataContext is a ProjectOverviewViewModel; null otherwise, and every
        /// handler checks for that first.
        /// </summary>
        private ProjectOverviewViewModel _viewModel;
        #endregion

        #region Constructor
        public ProjectOverviewView()
        {
            InitializeComponent();

            // The view model arrives after construction, so it is captured on each DataContext
            // change rather than read here.
            DataContextChanged += OnDataContextChanged;
        }
        #endregion

        #region Event handlers
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext of any other type resets this to null, which disables the cell
            // handlers.
            _viewModel = e.NewValue as ProjectOverviewViewModel;
        }

        /// <summary>
        /// This event handler is fired when the right mouse button is clicked while over a cell in the project overview table.
        ///
        /// Our job here is to find the corresponding drive for the cell and ask it to provide a context menu object that
        /// is appropriate for the cell that was clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataGridCell_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (_viewModel == null)
            {
                // We don't have a view model yet, so ignore the event.
                return;
            }

            // Which cell's context menu is being opened?
            DataGridCell contextMenuParent = sender as DataGridCell;
            if (contextMenuParent != null)
            {
                // Which drive does the owner cell belong to?
                DriveOverview driveOverview = contextMenuParent.DataContext as DriveOverview;
                if (driveOverview != null)
                {
                    // Where did the user right click?
                    FrameworkElement clickedElement = e.OriginalSource as FrameworkElement;
                    if (clickedElement != null)
                    {
                        // Border objects receive the OriginalSource for clicks in the "empty" area of the cell that is not
                        // occupied by an actual content object.  We need to suppress the context menu in this case.

                        if (clickedElement is Border)
                        {
                            // Click was in the "empty" area of a cell - don't generate a context menu
                            _viewModel.ClearContextMenuItems();
                            // Marking the event handled stops WPF from opening a menu; the items
                            // are cleared first so no stale entries from an earlier click remain.
                            e.Handled = true;

                            return;
                        }

                        // The clicked element's own DataContext, not the cell's, decides which
                        // part of the drive row was hit.
                        var clickedContext = driveOverview.FindClickedContext(clickedElement.DataContext);
                        // A false result means there is nothing to show for this spot, so the menu
                        // is suppressed rather than opened empty.
                        if (!_viewModel.PopulateContextMenuItems(driveOverview, clickedContext))
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This event handler will call the matching DriveOverview object to handle the double-clicked cell.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataGridCell_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_viewModel == null)
            {
                // We don't have a view model yet, so ignore the event.
                return;
            }

            // Which cell did the user double-click?
            DataGridCell dataGridCell = sender as DataGridCell;
            if (dataGridCell != null)
            {
                // Which drive does the owner cell belong to?
                DriveOverview driveOverview = dataGridCell.DataContext as DriveOverview;
                if (driveOverview != null)
                {
                    // Where did the user double-click?
                    FrameworkElement clickedElement = e.OriginalSource as FrameworkElement;
                    if (clickedElement != null)
                    {
                        // Border objects receive the OriginalSource for clicks in the "empty" area of the cell that is not
                        // occupied by an actual content object.  We need to ignore the double-click in this case.
                        if (clickedElement is Border)
                        {
                            // The cell somehow doesn't have visible content - do nothing
                            e.Handled = true;
                            return;
                        }
                        // Only reached when the click landed on real content; the drive decides
                        // what the double-click does for that element.
                        driveOverview.ExecuteDoubleClick(clickedElement.DataContext);
                    }
                }
            }
        }

        /// <summary>
        /// Activating the reset button just opens the menu so that the user can make a selection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SplitButton_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            var splitButton = sender as SplitButton;
            // Only a click on the button half opens the popup; a click on the arrow part already
            // toggles it.
            if (splitButton != null && splitButton.IsButtonHighlighted)
            {
                splitButton.IsPopupOpen = true;
            }
        }
        #endregion
    }
}
