/*
 * Prints a chapter as a grid of text cells, one table row per input row, with the column count
 * taken from the first row. The constructor checks the optional fractional column widths and
 * builds the Table of columns once. CreateDetailSections later turns each row's cells into a
 * TableRowSection through those columns. When HasTitleRow is set, the first row becomes the
 * heading row instead of a data row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using FenveZa.Services.Print;
using FenveZa.Services.Printing.PrintSections;
using FenveZa.Services.Printing.Tables;
using NLog;

namespace FenveZa.Services.Printing.Chapters
{
    internal class MultiColumnChapter<T> : PrintChapter

        where T : MultiCellsRow
    {
        private readonly Table _table;

        /// <summary>
        /// Rows must hold at least one row, because rows[0] sets the column count and, when
        /// hasTitleRow is true, also supplies the column headings.
        /// </summary>
        public MultiColumnChapter(string title, string subtitle, T[] rows, bool hasTitleRow, float?[] fractionalWidths) : base(title, subtitle)
        {
            Rows = rows;
            HasTitleRow = hasTitleRow;

            var row1 = rows[0];

            var tidiedWidths = TidyFractionalWidths(fractionalWidths, row1.CellCount);

            var columns = new List<TableColumn>();
            // The combined Bold and Italic style is passed the same way to every column. Only the
            // argument after it differs: Bold for the first column and Regular for all others.
            var fontStyle = FontStyle.Bold | FontStyle.Italic;

            for (var c = 0; c < row1.CellCount; c++)
            {
                var heading = hasTitleRow ? row1.Cells[c] : null;
                var fractionalWidth = tidiedWidths[c];
                var style = c == 0 ? FontStyle.Bold : FontStyle.Regular;
                var column = new TableColumn(heading, PrintSection.HorizontalAlignment.Left, fractionalWidth, fontStyle, style);
                columns.Add(column);
            }

            _table = new Table(columns.ToArray());
        }

        protected T[] Rows { get; }
        protected bool HasTitleRow { get; }

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            var sections = new List<PrintSection>();

            if (HasTitleRow)
            {
                sections.Add(_table.CreateHeaderTableRowSection(2));
            }

            // With a title row, the first row has already gone into the header section above, so
            // it is skipped here to avoid printing it twice.
            var rows = HasTitleRow ? Rows.Skip(1).ToArray() : Rows;

            foreach (var row in rows)
            {
                var cells = new List<TableCell>();

                // Columns are looked up by the row's own cell index, so a row must have no more
                // cells than the first row had.
                for (var c = 0; c < row.CellCount; c++)
                {
                    var column = _table.Columns[c];
                    var value = row.Cells[c];
                    var cell = column.CreateTableCell(value);
                    cells.Add(cell);
                }

                var section = new TableRowSection(cells.ToArray(), 2);
                sections.Add(section);
            }

            return sections;
        }

        /// <summary>
        /// Returns one width per cell, where null means no width was given. Missing entries stay
        /// null and extra entries are ignored. A value outside 0 to 1 is dropped on its own, but a
        /// total over 1 clears all widths. For three cells, [0.3, null, 1.5] gives [0.3, null,
        /// null], while [0.6, 0.5] gives all nulls because 1.1 exceeds 1.
        /// </summary>
        private float?[] TidyFractionalWidths(float?[] originalWidths, int cellCount)
        {
            var tidyWidths = new float?[cellCount];

            if (originalWidths == null)
            {
                return tidyWidths;
            }

            if (cellCount != originalWidths.Length)
            {
                Logger.Warn($"There are {cellCount} cells in the rows but {originalWidths.Length} fractional widths.");
            }

            try
            {
                var sum = 0f;

                for (var c = 0; c < cellCount; c++)
                {
                    if (c >= originalWidths.Length)
                    {
                        continue;
                    }

                    var width = originalWidths[c];

                    if (!width.HasValue)
                    {
                        continue;
                    }

                    if (width.Value < 0 || width.Value > 1)
                    {
                        Logger.Warn($"Fractional widths are invalid because {width.Value} is outside the range 0 to 1.");
                        continue;
                    }

                    tidyWidths[c] = width;
                    sum += width.Value;
                }

                if (sum > 1)
                {
                    Logger.Warn($"Fractional widths are invalid because their sum ({sum}) is greater than one.");
                    tidyWidths = new float?[cellCount];
                }
            }
            catch (Exception error)
            {
                // Any exception during the checks falls back to all-null widths, so the chapter is
                // still built.
                Logger.Error("Failed to validate fractional widths because " + error.Message + ".");
                tidyWidths = new float?[cellCount];
            }

            return tidyWidths;
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
