using System.Windows.Controls;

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
    }
}
