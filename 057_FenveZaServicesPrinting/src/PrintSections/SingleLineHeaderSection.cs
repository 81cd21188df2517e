/*
 * Prints a bold label with a colon appended and a regular-font value to its right that wraps
 * within the remaining printable width. SizeOfHeader measures the label, SizeOfData places the
 * value after it, and both SizeData and Print combine the two rectangles.
 */
using System.Drawing;

namespace FenveZa.Services.Printing.PrintSections
{
    internal class SingleLineHeaderSection : PrintSection
    {
        private readonly string _header;
        private readonly string _data;
        private const int DataOffset = 10;
        private int _forcedWidth = -1;

        public override float GetHeight(Graphics g)
        {
            return SizeOfData(g).Height;
        }

        public Font HeaderFont
        {
            get { return CreateFont(0, FontStyle.Bold); }
        }

        /// <summary>
        /// -1 means unset. A forced width only widens the header: a 60-wide label becomes 120 with
        /// a forced 120 but stays 60 with 40. Giving several sections the same value makes their
        /// values start at the same x.
        /// </summary>
        public int ForcedHeaderWidth
        {
            get { return _forcedWidth; }
            set { _forcedWidth = value; }
        }

        internal SingleLineHeaderSection(string header, string data)
        {
            _header = header + ":";
            _data = data;
        }

        public RectangleF SizeOfHeader(Graphics g)
        {
            var headerSize = MeasureString(g, _header, HeaderFont);

            if (_forcedWidth != -1)
            {
                if (_forcedWidth > headerSize.Width)
                {
                    headerSize.Width = _forcedWidth;
                }
            }

            return new RectangleF(0, 0, headerSize.Width, headerSize.Height);
        }

        public RectangleF SizeOfData(Graphics g)
        {
            var firstRect = SizeOfHeader(g);

            // With a printable width of 600 and a 90-wide header, the value starts at 100 and
            // wraps within 500.
            var offset = firstRect.Width + DataOffset;
            float maxWidth = PrintMargins.Width - offset;

            // If the header fills the whole width, the value starts at the left edge with the full
            // width instead, on the same line as the header.
            if (offset >= PrintMargins.Width)
            {
                offset = 0;
                maxWidth = PrintMargins.Width;
            }

            var size2 = MeasureString(g, _data, BasicFont, (int)maxWidth);

            return new RectangleF(offset, 0, size2.Width, size2.Height);
        }

        public override void SizeData(ref int y, Graphics g, ref int pageNumber)
        {
            var headerRect = SizeOfHeader(g);
            var dataRect = SizeOfData(g);
            var height = 0;

            // Height is the taller of header and wrapped value, truncated to int.
            if (headerRect.Height > dataRect.Height)
            {
                height = (int)headerRect.Height;
            }
            else
            {
                height = (int)dataRect.Height;
            }

            // Adds 20% extra space during sizing. Print advances y only by the taller of header
            // and data, so the extra becomes a gap before the next section.
            height = (int)(height * 1.2);

            StartNewPage(y + height, ref y, ref pageNumber);
        }

        public override void Print(ref int y, Graphics g, ref int pageNumber,
            ref object continueAt)
        {
            if (ShouldPrint(ref pageNumber, ref continueAt, ref y))
            {
                var headerRect = SizeOfHeader(g);
                var dataRect = SizeOfData(g);

                headerRect.Offset(PrintMargins.Left, y);
                dataRect.Offset(PrintMargins.Left, y);

                g.DrawString(_header, HeaderFont, Brushes.Black, headerRect);
                g.DrawString(_data, BasicFont, Brushes.Black, dataRect);

                // Advances by the taller of the header and the wrapped data.
                y += (int)System.Math.Max(headerRect.Height, dataRect.Height);
            }
        }
    }
}
