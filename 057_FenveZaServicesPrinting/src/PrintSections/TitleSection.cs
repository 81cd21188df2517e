/*
 * Prints a chapter title in bold, three points above the base size, at the top of a page. SizeData
 * moves to a new page unless y is still at or above NewPageOffset, so a title already at the top
 * does not force a blank page. Because it sets StartsNewPage, ShouldPrint defers its drawing to
 * the resumed call.
 */
using System.Drawing;

namespace FenveZa.Services.Printing.PrintSections
{
    internal class TitleSection : PrintSection
    {
        private readonly string _title = "";

        public TitleSection(string title)
        {
            _title = title;
        }

        public Font TitleFont => CreateFont(3, FontStyle.Bold);

        public override float GetHeight(Graphics g)
        {
            return SizeOfTitle(g).Height;
        }

        public RectangleF SizeOfTitle(Graphics g)
        {
            var size = MeasureString(g, _title, TitleFont);

            return new RectangleF(0, 0, size.Width, size.Height);
        }

        public override void SizeData(ref int y, Graphics g,
            ref int pageNumber)
        {
            var height = (int) SizeOfTitle(g).Height;

            if (y > NewPageOffset)
            {
                StartsNewPage = true;
                pageNumber++;
                y = (int) NewPageOffset;
                SectionPageNumber = pageNumber;
            }

            // The title's height is added after any break, so the next section starts just below
            // it.
            y += height;
            NextY = y;
        }

        public override void Print(ref int y, Graphics g, ref int pageNumber,
            ref object continueAt)
        {
            if (ShouldPrint(ref pageNumber, ref continueAt, ref y))
            {
                var rect = SizeOfTitle(g);
                rect.Offset(PrintMargins.Left, y);
                g.DrawString(_title, TitleFont, Brushes.Black, rect);
                y += (int)rect.Height;
            }
        }
    }
}
