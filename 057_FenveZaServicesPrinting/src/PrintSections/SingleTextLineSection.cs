/*
 * Prints one line of text in a font sizeOverBase points above the base size, aligned left, centre
 * or right across the printable width. Sizing reserves 1.2 times the measured height, while Print
 * advances y by the measured height only, leaving the rest as space before the next section.
 */
using System.Drawing;

namespace FenveZa.Services.Printing.PrintSections
{
    internal class SingleTextLineSection : PrintSection
    {
        private readonly string _data;
        private readonly FontStyle _fontStyle;
        private readonly HorizontalAlignment _horizontalAlignment;
        private readonly int _sizeOverBaseFontSize;
        private readonly float _scaleFactor = 1.2f;

        internal SingleTextLineSection(string text, HorizontalAlignment align,
            int sizeOverBase, FontStyle style)
        {
            _data = text;
            _horizontalAlignment = align;
            _sizeOverBaseFontSize = sizeOverBase;
            _fontStyle = style;
        }

        public override float GetHeight(Graphics g)
        {
            return SizeOfData(g).Height * _scaleFactor;
        }

        private Font TextFont
        {
            get { return CreateFont(_sizeOverBaseFontSize, _fontStyle); }
        }

        public RectangleF SizeOfData(Graphics g)
        {
            var dataSize = MeasureString(g, _data, TextFont);
            // The measured width grows by 0.1%, e.g. 200 becomes 200.2, and that width is used for
            // both alignment and drawing.
            dataSize.Width *= 1.001f;

            return new RectangleF(0, 0, dataSize.Width, dataSize.Height);
        }

        public override void SizeData(ref int y, Graphics g,
            ref int pageNumber)
        {
            var dataRect = SizeOfData(g);
            var height = (int)(dataRect.Height * _scaleFactor);

            StartNewPage(y + height, ref y, ref pageNumber);
        }

        public override void Print(ref int y, Graphics g, ref int pageNumber,
            ref object continueAt)
        {
            if (ShouldPrint(ref pageNumber, ref continueAt, ref y))
            {
                var size = SizeOfData(g);
                size.Offset(PrintMargins.Left, y);

                // Right puts x at the right margin minus the width, and Centre moves by half that
                // gap. With margins from 100 to 700 and a width of 200, Right gives x 500 and
                // Centre gives x 300.
                if (_horizontalAlignment == HorizontalAlignment.Right)
                {
                    size.Offset(PrintMargins.Right - size.Right, 0);
                }
                else if (_horizontalAlignment == HorizontalAlignment.Centre)
                {
                    size.Offset((PrintMargins.Right - size.Right) / 2, 0);
                }

                g.DrawString(_data, TextFont, Brushes.Black, size);
                y += (int)size.Height;
            }
        }

    }
}
