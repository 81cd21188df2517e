/*
 * Prints a bordered two-column table with the first column shaded. The constructor pads the
 * shorter input so both columns have the same row count. SizeData checks the page break and caches
 * the first column's width in _rightcolumnX. Print then draws shading, border, divider and rows
 * using that cached width, so SizeData must run before Print. Each row is as tall as its taller
 * wrapped cell plus padding.
 */
using FenveZa.Services.Printing.Extensions;
using System.Drawing;

namespace FenveZa.Services.Printing.PrintSections
{
    internal class TwoColumnTableSection : PrintSection
    {
        private readonly int _sizeOverBaseFontSize;
        private bool _justified;
        private readonly string[] _column1Values;
        private readonly string[] _column2Values;
        private int _rightcolumnX;
        private Color _titleShadingColor = Color.WhiteSmoke;

        /// <summary>
        /// Null arrays throw. With three titles and two values, the table has three rows and the
        /// third value becomes an empty string.
        /// </summary>
        internal TwoColumnTableSection(string[] column1Values, string[] column2Values, int sizeOverBase)
        {
            _sizeOverBaseFontSize = sizeOverBase;

            var numberOfRows = column1Values.Length;

            if (column2Values.Length > numberOfRows)
            {
                numberOfRows = column2Values.Length;
            }

            _column1Values = new string[numberOfRows];
            _column2Values = new string[numberOfRows];

            var index = 0;

            for (; index < column1Values.Length; index++)
            {
                _column1Values[index] = column1Values[index];
            }

            for (; index < numberOfRows; index++)
            {
                _column1Values[index] = "";
            }

            index = 0;

            for (; index < column2Values.Length; index++)
            {
                _column2Values[index] = column2Values[index];
            }

            for (; index < numberOfRows; index++)
            {
                _column2Values[index] = "";
            }
        }

        public override float GetHeight(Graphics g)
        {
            return TotalSize(g).Height;
        }

        public bool Justified
        {
            get { return _justified; }
            set { _justified = value; }
        }

        public Color TitleShadingColor
        {
            get { return _titleShadingColor; }
            set { _titleShadingColor = value; }
        }

        public Font ColumnTitleFont
        {
            get { return CreateFont(_sizeOverBaseFontSize + 1, FontStyle.Bold); }
        }

        public Font Column1Font
        {
            get { return CreateFont(_sizeOverBaseFontSize, FontStyle.Bold); }
        }

        public Font Column2Font
        {
            get { return CreateFont(_sizeOverBaseFontSize, FontStyle.Regular); }
        }

        /// <summary>
        /// Given a graphics object, work out the amount of
        /// spacing around the data in each cell, based on the size
        /// of the font - currently 20% of the line height
        /// </summary>
        /// <returns>cell spacing</returns>
        public int Column1Spacer(Graphics g)
        {
            var spacer = MeasureString(g, "*", Column1Font).Height * 0.2f;
            if (spacer == 0)
            {
                spacer = 2;
            }
            return (int)spacer;
        }

        /// <summary>
        /// This is the same measurement as Column1Spacer but kept as a float, so column 2 padding
        /// can exceed column 1's by a fraction of a unit.
        /// </summary>
        public float Column2Spacer(Graphics g)
        {
            var spacer = MeasureString(g, "*", Column1Font).Height * 0.2f;
            if (spacer == 0)
            {
                spacer = 2;
            }
            return spacer;
        }

        /// <summary>
        /// Given a graphics object, work out the width of the first column
        /// required to fit every string
        /// </summary>
        /// <returns>column width</returns>
        public float Column1Width(Graphics g)
        {
            // When justified, the width is the widest first-column entry plus padding on both
            // sides and 10 more; with a spacer of 3, a 120-wide entry gives 136. If that exceeds
            // three quarters of the printable width (450 for 600, by integer division), or when
            // not justified, half the width (300) is used.
            if (_justified)
            {
                var colWidth = 0.0f;
                var spacer = Column1Spacer(g);

                foreach (var s in _column1Values)
                {
                    var newWidth = MeasureString(g, s, Column1Font).Width + 2 * spacer + 10; 

                    if (newWidth > colWidth)
                    {
                        colWidth = newWidth;
                    }
                }

                if (colWidth > 3 * PrintMargins.Width / 4) 
                {
                    colWidth = PrintMargins.Width / 2;
                }

                return colWidth;
            }

            return PrintMargins.Width / 2;
        }
  
        /// <summary>
        /// Column 1 wraps at its width minus padding, and column 2 wraps at the rest of the
        /// printable width minus its padding. The row takes the taller result, so a two-line value
        /// beside a one-line label makes a two-line row.
        /// </summary>
        public RectangleF SizeOfRow(Graphics g, int row)
        {
            var spacer = Column1Spacer(g);
            var columnSpacer = Column2Spacer(g);
            var column1Width = Column1Width(g);
            var width = column1Width - 2 * spacer;
            var width2 = PrintMargins.Width - (int)column1Width - 2 * columnSpacer;
            var size1 = MeasureString(g, _column1Values[row], Column1Font, width);
            var rect1 = size1.Height + 2 * spacer;
            var size2 = MeasureString(g, _column2Values[row], Column2Font, width2);
            var rect2 = size2.Height + 2 * columnSpacer;

            if (rect1 > rect2)
            {
                rect2 = rect1;
            }

            return new RectangleF(0, 0, PrintMargins.Width, rect2);
        }

        /// <summary>
        /// Sums every row's height; with no rows the height is 0.
        /// </summary>
        public SizeF TotalSize(Graphics g)
        {
            var height = 0f;

            for (var row = 0; row < _column1Values.Length; row++)
            {
                height += SizeOfRow(g, row).Height;
            }

            return new SizeF(PrintMargins.Width, height);
        }

        /// <summary>
        /// Print reads the width cached here, and _rightcolumnX stays 0 until SizeData has run.
        /// </summary>
        private void SizeColumns(Graphics g)
        {
            _rightcolumnX = (int)Column1Width(g);

        }

        public override void SizeData(ref int y, Graphics g, ref int pageNumber)
        {
            // Ten extra units are reserved for the page-break test only; Print advances y by
            // TotalSize alone.
            var height = (int) TotalSize(g).Height + 10;

            StartNewPage(y + height, ref y, ref pageNumber);
            SizeColumns(g);
        }
 
        public override void Print(ref int y, Graphics g, ref int pageNumber,
            ref object continueAt)
        {
            if (ShouldPrint(ref pageNumber, ref continueAt, ref y))
            {
                var tableSize = TotalSize(g);
                var tableRect = new RectangleF(0, 0, tableSize.Width, tableSize.Height);
                tableRect.Offset(PrintMargins.Left, y);


                // Shading covers the first column for the full table height and is drawn before
                // the border and lines, so they stay on top.
                Brush shadingBrush = new SolidBrush(TitleShadingColor);
                var fillRect = tableRect;

                fillRect.Width = _rightcolumnX;
                g.FillRectangle(shadingBrush, fillRect);
                shadingBrush.Dispose();

                // Outer Rectangle
                var outerPen = new Pen(Color.Black, 2);  // Bold line width
                g.DrawRectangle(outerPen, tableRect);
                outerPen.Dispose();

                // Vertical Line
                g.DrawLine(Pens.Black, 
                    tableRect.X + _rightcolumnX, tableRect.Top,
                    tableRect.X + _rightcolumnX, tableRect.Bottom);

                var column1Spacer = Column1Spacer(g);
                var col2Spacer = Column2Spacer(g);
                float yPos = y;

                // Now print the column data
                for (var row = 0; row < _column1Values.Length; row++)
                {
                    // Each row is re-measured with SizeOfRow, so its cells and top line match the
                    // heights summed in TotalSize.
                    var rowRect = SizeOfRow(g, row);
                    rowRect.Offset(PrintMargins.Left, yPos);

                    var rowRect1 = rowRect;

                    // Inset by the cell padding
                    rowRect1.Offset(column1Spacer, column1Spacer); 
                    rowRect1.Width = _rightcolumnX;

                    // Width without the cell padding
                    rowRect1.Width -= 2 * column1Spacer;            
                    rowRect1.Height -= 2 * column1Spacer;

                    var rowRect2 = rowRect;

                    // Column 2 text starts exactly at the divider with no left inset, and its
                    // padding is taken from its width and height only.
                    rowRect2.Offset(_rightcolumnX, col2Spacer);
                    rowRect2.Width -= _rightcolumnX;                
                    rowRect2.Width -= 2 * col2Spacer;               
                    rowRect2.Height -= 2 * col2Spacer;

                    g.DrawString(_column1Values[row], Column1Font, Brushes.Black, rowRect1);
                    g.DrawString(_column2Values[row], Column2Font, Brushes.Black, rowRect2);

                    // Each row draws only its top line; the table's bottom edge comes from the
                    // outer border.
                    g.DrawLine(Pens.Black, rowRect.Left, rowRect.Top, rowRect.Right, rowRect.Top);
 
                    yPos = rowRect.Bottom;
                }

                y += (int)tableSize.Height;
            }
        }
    }
}
