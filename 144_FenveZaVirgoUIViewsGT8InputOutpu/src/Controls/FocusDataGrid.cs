// ***********************************************************************
// <summary>
//   DataGrid possessing additional functionality to allow the representation of untabbable rows in one datagrid.
// </summary>
// ***********************************************************************
namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.Controls
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using FenveZa.UICommon.WPFCustomControls.Extensions;
    using NLog;

    /// <summary>
    /// A DataGrid which allows special focus behaviour to be specified. For example, setting focus on
    /// a selected row when loading the DataGrid.
    /// </summary>
    public class FocusDataGrid : DataGrid
    {
        /// <summary>
        /// Logging instance.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the <see cref="FocusDataGrid"/> class.
        /// </summary>
        public FocusDataGrid()
        {
            // Focusing waits until the grid is loaded, because its rows are only generated once it
            // is part of the visual tree.
            this.Loaded += this.OnLoaded;
        }

        /// <summary>
        /// Handles a sorting event in the DataGrid, scrolling the selected row back into view
        /// once the sort has been applied.
        /// </summary>
        /// <param name="eventArgs">Event args specifying the sort event.</param>
        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            // The index and item are logged on both sides of the sort, so a trace shows whether
            // the selection survived the reordering.
            Logger.Trace("Before sorting: selected index={0}, selected item='{1}'", this.SelectedIndex, this.SelectedItem);

            // Attempt to keep the selected row visible after a sorting update.
            base.OnSorting(eventArgs);
            // The sort is applied first, so the selected item is scrolled to its new position
            // rather than its old one.
            this.ScrollSelectedRowIntoView();

            Logger.Trace("After sorting: selected index={0}, selected item='{1}'", this.SelectedIndex, this.SelectedItem);
        }

        /// <summary>
        /// Triggered when the FocusDataGrid is loaded, this focusses the SelectedItem in the DataGrid, scrolling it into view.
        /// </summary>
        /// <param name="sender">Originator of the call.</param>
        /// <param name="e">Event arguments for the loading.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.FocusSelectedRow();
        }

        /// <summary>
        /// Scrolls the selected item, determined by the underlying data grid SelectedItem, into view.
        /// </summary>
        private void ScrollSelectedRowIntoView()
        {
            Logger.Debug("Scrolling selected row into view");

            try
            {
                // With no selection there is nothing to scroll to, so this is logged as a warning
                // and not treated as an error.
                if (this.SelectedItem == null)
                {
                    Logger.Warn("DataGrid has no selected item, so there is nothing to do");
                    return;
                }

                this.ScrollIntoView(this.SelectedItem);
                
                Logger.Debug("Scrolled into view row '{0}'", this.SelectedItem);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a sort or load never fails because a row
                // could not be scrolled into view.
                Logger.Error(ex, "Error while trying to scroll selected row into view");
            }
        }

        /// <summary>
        /// Focusses on the DataGridRow, based on the underlying DataGrid's SelectedItem.
        /// </summary>
        private void FocusSelectedRow()
        {
            Logger.Debug("Focussing the selected row in datagrid");

            try
            {
                this.ScrollSelectedRowIntoView();
                // Forces layout after scrolling so that the row container for the selected item
                // exists before it is looked up.
                this.UpdateLayout();

                DataGridRow row = this.GetSelectedRow();
                // The row can still be missing if no item is selected or its container was not
                // generated, so this returns without moving focus.
                if (row == null)
                {
                    Logger.Warn("Failed to find selected row for datagrid");
                    return;
                }

                // Request focus for the selected row
                row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                Logger.Debug("Focussed row '{0}'", this.SelectedItem);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while trying to focus selected item in datagrid");
            }
        }
    }
}
