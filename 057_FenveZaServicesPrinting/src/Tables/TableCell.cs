/*
 * An immutable holder for one table cell: its text, horizontal alignment, fractional width and
 * font style. TableColumn creates cells, copying in its own alignment and resolved width.
 */
using System.Drawing;
using FenveZa.Services.Printing.PrintSections;

namespace FenveZa.Services.Printing.Tables
{
    internal class TableCell
    {
        private readonly string _value;
        private readonly PrintSection.HorizontalAlignment _alignment;
        private readonly float _fractionalWidth;
        private readonly FontStyle _fontStyle;

        public TableCell(string value, PrintSection.HorizontalAlignment alignment,
            float fractionalWidth, FontStyle fontStyle)
        {
            _value = value;
            _alignment = alignment;
            // A fraction of the table width copied when the cell is created, so later changes to
            // the column's FractionalWidth do not reach existing cells.
            _fractionalWidth = fractionalWidth;
            _fontStyle = fontStyle;
        }

        public string Value
        {
            get { return _value; }
        }

        public PrintSection.HorizontalAlignment Alignment
        {
            get { return _alignment; }
        }

        public float FractionalWidth
        {
            get { return _fractionalWidth; }
        }

        public FontStyle FontStyle
        {
            get { return _fontStyle; }
        }
    }
}
