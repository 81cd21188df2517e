/*
 * Describes one printable table column: its title, alignment, optional requested width fraction
 * and header and detail font styles. It creates the header and detail cells for that column.
 * Table's constructor resolves FractionalWidth: a requested value is kept, and unset columns split
 * the remainder equally, so 0.5, null, null gives 0.5, 0.25, 0.25.
 */
using System.Drawing;
using FenveZa.Services.Printing.PrintSections;

namespace FenveZa.Services.Printing.Tables
{
    /// <summary>
    /// Represents a column in a table that can be printed with <see cref="PrintingManager"/>.
    /// </summary>
    internal class TableColumn
    {


        /// <summary>
        /// Defaults to left alignment, a bold header and regular detail text.
        /// </summary>
        internal TableColumn(string title, float? nullableFractionalWidth) :
            this(title, PrintSection.HorizontalAlignment.Left, nullableFractionalWidth, FontStyle.Bold, FontStyle.Regular) { }

        internal TableColumn(string title, PrintSection.HorizontalAlignment alignment, float? nullableFractionalWidth, 
            FontStyle headerFontStyle, FontStyle detailFontStyle)
        {
            Title = title;
            Alignment = alignment;
            NullableFractionalWidth = nullableFractionalWidth;
            HeaderFontStyle = headerFontStyle;
            DetailFontStyle = detailFontStyle;
        }

        public string Title { get; }

        public PrintSection.HorizontalAlignment Alignment { get; }

        public float? NullableFractionalWidth { get; }

        /// <summary>
        /// Stays 0 until Table assigns it, and any cell created before then carries that 0.
        /// </summary>
        public float FractionalWidth { get; set; }

        public FontStyle HeaderFontStyle { get; }

        public FontStyle DetailFontStyle { get; }

        public float Width { get; set; }

        public TableCell CreateHeaderTableCell()
        {
            return new TableCell(Title, Alignment, FractionalWidth, HeaderFontStyle);
        }

        internal TableCell CreateTableCell(string value)
        {
            return CreateTableCell(value, DetailFontStyle);
        }

        /// <summary>
        /// Lets a row use another font style while keeping the column's alignment and width.
        /// </summary>
        internal TableCell CreateTableCell(string value, FontStyle fontStyle)
        {
            return new TableCell(value, Alignment, FractionalWidth, fontStyle);
        }
    }
}
