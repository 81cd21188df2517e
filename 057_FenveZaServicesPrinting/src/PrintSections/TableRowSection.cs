/*
 * Prints one table row as cells laid left to right. Each cell gets a fraction of the printable
 * width and is padded on every side by a spacer. Row height is the tallest wrapped cell plus
 * padding and is used both for page-break sizing and for advancing y. An optional underline is
 * drawn along the row's bottom edge.
 */
using FenveZa.Services.Printing.Tables;
using System.Drawing;

namespace FenveZa.Services.Printing.PrintSections
{
    internal class TableRowSection : PrintSection
    {
        private readonly TableCell[] _tableCells;
        private readonly int _sizeOverBaseFontSize;

        /// <summary>
        /// Defaults to cells one point above the base font size.
        /// </summary>
        public TableRowSection(TableCell[] tableCells)
            : this(tableCells, 1)
        {

        }

        public override float GetHeight(Graphics g)
        {
            return SizeOfRow(g).Height;
        }

        public TableRowSection(TableCell[] tableCells, int sizeOverBase)
        {
            _tableCells = tableCells;
            _sizeOverBaseFontSize = sizeOverBase;
            DefaultFontStyle = FontStyle.Regular;
        }

        /// <summary>
        /// Set once to Regular and used only by ColumnFont, which sizes the spacer; each cell still
        /// draws in its own FontStyle.
        /// </summary>
        public FontStyle DefaultFontStyle { get; }

        public bool HasUnderline { get; set; }

        public Font ColumnFont => CreateFont(_sizeOverBaseFontSize, DefaultFontStyle);

        /// <summary>
        /// Padding is 20% of the height of "*" in ColumnFont, truncated to int, with 2 used if that
        /// is zero; a 15-high line gives 3.
        /// </summary>
        public int ColumnSpacer(Graphics g)
        {
            var spacer = MeasureString(g, "*", ColumnFont).Height * 0.2f;
            if (spacer == 0)
            {
                spacer = 2;
            }
            return (int)spacer;
        }

        public RectangleF SizeOfRow(Graphics g)
        {
            var rowHeight = CalculateRowHeight(g);

            return new RectangleF(0, 0,
                PrintMargins.Width, rowHeight);
        }

        public override void SizeData(ref int y, Graphics g, ref int pageNumber)
        {
            var height = (int)SizeOfRow(g).Height;

            StartNewPage(y + height, ref y, ref pageNumber);
       }

        public override void Print(ref int y, Graphics g, ref int pageNumber,
            ref object continueAt)
        {
            if (ShouldPrint(ref pageNumber, ref continueAt, ref y))
            {
                var columnSpacer = ColumnSpacer(g);
                RectangleF rowRect = SizeOfRow(g);
                rowRect.Offset(PrintMargins.Left, y);
                float offset = 0;

                if (HasUnderline)
                {
                    // Draw a line below the row
                    g.DrawLine(Pens.Black, rowRect.X, rowRect.Bottom, rowRect.Right, rowRect.Bottom);
                }

                // offset accumulates each cell's full unpadded width. With a width of 600,
                // fractions 0.25 and 0.75 and a spacer of 3, the first cell starts at Left+3 and
                // is 144 wide, and the second starts at Left+153 and is 444 wide.
                foreach (TableCell tableCell in _tableCells)
                {
                    var entryRect = rowRect;
                    entryRect.Offset(columnSpacer + offset, columnSpacer);
                    entryRect.Width = PrintMargins.Width * tableCell.FractionalWidth;
                    offset += entryRect.Width;
                    entryRect.Width -= 2 * columnSpacer;
                    entryRect.Height -= 2 * columnSpacer;

                    var style = CreateFont(_sizeOverBaseFontSize, tableCell.FontStyle);

                    entryRect = Justify(g, tableCell.Value, tableCell.Alignment, entryRect, style);

                    g.DrawString(tableCell.Value, style, Brushes.Black, entryRect);
                }

                y += (int)rowRect.Height;
            }
        }

        /// <summary>
        /// Measures each cell wrapped at its padded width; an empty cell array gives a height of 0.
        /// </summary>
        private float CalculateRowHeight(Graphics g)
        {
            var columnSpacer = ColumnSpacer(g);
            var rowHeight = 0f;

            for (var column = 0; column < _tableCells.Length; column++)
            {
                var style = CreateFont(_sizeOverBaseFontSize, _tableCells[column].FontStyle);
                var colWidth = PrintMargins.Width * _tableCells[column].FractionalWidth - 2 * columnSpacer;
                var size1 = MeasureString(g, _tableCells[column].Value, style, colWidth);
                var colHeight = size1.Height + 2 * columnSpacer;

                if (colHeight > rowHeight)
                {
                    rowHeight = colHeight;
                }
            }

            return rowHeight;
        }
   }
}
