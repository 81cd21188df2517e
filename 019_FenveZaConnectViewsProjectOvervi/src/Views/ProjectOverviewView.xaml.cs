using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.ViewModels;

namespace FenveZa.Connect.Views.ProjectOverview.Views
{
    /// <summary>
    /// This the view of Connect's Project Tab containing graphical representation of the series drives
    /// loaded to the <see cref="Project.ProjectModel"/> so long as they are drive types.
    /// </summary>
    public partial class ProjectOverviewView
    {
        private ProjectOverviewViewModel _viewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public ProjectOverviewView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Sets <see cref="_viewModel"/> to the new <see cref="FrameworkElement.DataContext"/> if it is a <see cref="ProjectOverviewViewModel"/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext type leaves this null, which turns both cell handlers below
            // into no-ops.
            _viewModel = e.NewValue as ProjectOverviewViewModel;
        }

        /// <summary>
        /// Activated when a <see cref="DataGridCell"/> on the <see cref="ProjectOverviewTable"/> has a context menu request.
        /// <see cref="FrameworkElement.ContextMenu"/> is created and populated by the
        /// <see cref="DriveOverview.ContextMenu"/>
        /// </summary>
        /// <param name="sender">Sender is the <see cref="DataGridCell"/></param>
        /// <param name="e">Event</param>
        private void OnDataGridCell_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Without a view-model the event is left unhandled, so the cell's own context menu, if
            // any, opens as normal.
            if (_viewModel == null)
            {
                return;
            }

            //go through the hierarchy to  find the DriveOverview
            if (sender is DataGridCell cell)
            {
                var drive = cell.DataContext as DriveOverview;
                if (drive != null)
                {
                    // OriginalSource is the innermost element under the pointer, so its
                    // DataContext identifies which part of the drive row was clicked.
                    if (e.OriginalSource is FrameworkElement source)
                    {
                        // A Border as the original source means the click hit cell chrome rather
                        // than any content element.
                        if (source is Border)
                        {
                            //do not show the context menu if the user right clicks on the border. As
                            //the button field is often hidden (especially on multiphase drives), the
                            //context menus would obscure other routes for changing this field, which
                            //are more intuitive.
                            _viewModel.ClearContextMenuItems();
                            e.Handled = true;
                            return;
                        }

                        //populate potential items in context menu
                        var clickedContext = drive.FindClickedContext(source.DataContext);
                        // A false result means there is nothing to show for this spot. Marking the
                        // event handled stops an empty menu from opening.
                        if (!_viewModel.PopulateContextMenuItems(drive, clickedContext))
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Double click on a cell launches the default action.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataGridCell_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_viewModel == null)
            {
                return;
            }

            // Go through the hierarchy to  find the DriveOverview.
            if (sender is DataGridCell cell)
            {
                var drive = cell.DataContext as DriveOverview;
                if (drive != null)
                {
                    if (e.OriginalSource is FrameworkElement source)
                    {
                        // PreviewMouseDoubleClick tunnels, so handling it here also stops the
                        // cell's bubbling double-click handlers from running.
                        if (source is Border)
                        {
                            // Do not show the double-click action if the user double
                            // clicks on the border. As the button field is often hidden
                            // (especially on multiphase drives), the actions would obscure
                            // other routes for changing this field, which are more intuitive.
                            e.Handled = true;
                            return;
                        }

                        // Ask the clicked context to execute the default action.
                        drive.ExecuteDoubleClick(source.DataContext);
                    }
                }
            }
        }

        /// <summary>
        /// Clicking the button part of the Reset control opens its drop-down menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SplitButton_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            // IsButtonHighlighted is true when the click landed on the button part rather than the
            // arrow, so both parts open the same menu.
            if (sender is SplitButton splitButton && splitButton.IsButtonHighlighted)
            {
                splitButton.IsPopupOpen = true;
            }
        }
    }
}
