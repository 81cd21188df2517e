using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace FenveZa.UICommon.WPFCustomControls.Extensions
{
    /// <summary>
    /// Helpers for <see cref="DataGrid"/> (used by the GT8 input/output view's FocusDataGrid, 144).
    /// </summary>
    public static class DataGridExtensions
    {
        /// <summary>
        /// Gets the row container of the grid's selected item, or null when nothing is selected or
        /// its row has not been generated.
        /// </summary>
        public static DataGridRow GetSelectedRow(this DataGrid grid)
        {
            return grid.SelectedItem == null
                ? null
                : grid.ItemContainerGenerator.ContainerFromItem(grid.SelectedItem) as DataGridRow;
        }

        /// <summary>
        /// Gets the cell of the row in the given column (by position in Columns), scrolling it into
        /// view when it has not been generated yet; null when the row or cell cannot be had
        /// (used by the parameter listing, 073).
        /// </summary>
        public static DataGridCell GetCell(this DataGrid grid, DataGridRow row, int column)
        {
            if (row == null || column < 0 || column >= grid.Columns.Count)
                return null;

            var presenter = FindVisualChild<DataGridCellsPresenter>(row);
            var cell = presenter?.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
            if (cell == null)
            {
                grid.ScrollIntoView(row.Item, grid.Columns[column]);
                presenter = presenter ?? FindVisualChild<DataGridCellsPresenter>(row);
                cell = presenter?.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
            }

            return cell;
        }

        private static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T ?? FindVisualChild<T>(child);
                if (found != null)
                    return found;
            }

            return null;
        }
    }
}
