namespace FenveZa.Services.Print
{
    /// <summary>
    /// A table row of text cells for a multi-column report chapter.
    /// </summary>
    public class MultiCellsRow
    {
        public MultiCellsRow(params string[] cells)
        {
            Cells = cells;
        }

        public string[] Cells { get; }

        public int CellCount => Cells.Length;
    }
}
