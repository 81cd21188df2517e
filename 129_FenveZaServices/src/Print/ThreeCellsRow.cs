using System;

namespace FenveZa.Services.Print
{
    /// <summary>
    /// A table row of three text cells (for example name, type and value).
    /// </summary>
    public class ThreeCellsRow : MultiCellsRow
    {
        public ThreeCellsRow(string cell1, string cell2, string cell3)
            : base(cell1, cell2, cell3)
        {
        }

        public ThreeCellsRow(Tuple<string, string, string> cells)
            : this(cells.Item1, cells.Item2, cells.Item3)
        {
        }
    }
}
