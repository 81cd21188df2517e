/*
 * Ribbon grid of Rows by Columns, where Add places a control in one cell.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonGridControl : IRibbonControl, IRibbonItem
    {
        int Rows { get; set; }
        int Columns { get; set; }
        void Add(int column, int row, object control);
    }
}
