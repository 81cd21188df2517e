namespace FenveZa.Services.Printing.Tables
{
    using System.Linq;
    using FenveZa.Services.Printing.PrintSections;

    /// <summary>
    /// Represents a table that can be printed with <see cref="PrintingManager"/>.
    /// </summary>
    internal class Table
    {
        private readonly TableColumn[] _columns;

        /// <summary>
        /// Initializes a new instance of the <see cref="Table"/> class, with
        /// the specified columns.
        /// </summary>
        /// <param name="columns">The table columns.</param>
        public Table(TableColumn[] columns)
        {
            _columns = columns;
            // Widths must be resolved here, before any header or detail cell is created, because
            // cells copy FractionalWidth when they are made.
            DefineFractionalWidths();
        }

        /// <summary>
        /// Gets the table columns.
        /// </summary>
        public TableColumn[] Columns
        {
            get { return _columns; }
        }

        internal TableRowSection CreateHeaderTableRowSection(int sizeOverBase)
        {
            var headerCells = _columns.Select(c => c.CreateHeaderTableCell()).ToList();
            // The header row is always underlined, so it is set apart from the detail rows.
            return new TableRowSection(headerCells.ToArray(), sizeOverBase) { HasUnderline = true };
        }

                /// <summary>
                /// Columns with an explicit width keep it, and the rest share what is left of 1.0
                /// equally. For example, widths 0.4, null and null give 0.4, 0.3 and 0.3.
                /// </summary>
                private void DefineFractionalWidths()
        {
            TableColumn[] columnsWithFractionalWidths = _columns.Where(c => c.NullableFractionalWidth != null).ToArray();

            int numberOfColumnsWithoutFractionalWidths = _columns.Length - columnsWithFractionalWidths.Count();
            // The cast cannot fail because only columns that have a width are summed. If no column
            // is null, the division below is never reached.
            float remainingFractionalWidth = 1.0f - columnsWithFractionalWidths.Sum(c => (float)c.NullableFractionalWidth);

            foreach (TableColumn column in _columns)
            {
                if (column.NullableFractionalWidth != null)
                {
                    column.FractionalWidth = (float)column.NullableFractionalWidth;
                }
                else
                {
                    column.FractionalWidth = remainingFractionalWidth / numberOfColumnsWithoutFractionalWidths;
                }
            }
        }

    }
}
