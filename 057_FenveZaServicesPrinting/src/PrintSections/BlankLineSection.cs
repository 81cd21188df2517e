/*
 * A vertical spacer as tall as a given number of text lines. It prints no text: it only moves the
 * vertical position during sizing and printing.
 */
namespace FenveZa.Services.Printing.PrintSections
{
    using System.Drawing;

    internal class BlankLineSection : PrintSection
    {
        private readonly float _numberOfLines;

        internal BlankLineSection(float numberOfLines)
        {
            _numberOfLines = numberOfLines;
        }

        public override float GetHeight(Graphics g)
        {
            return this.SizeOfData(g).Height;
        }

        public RectangleF SizeOfData(Graphics g)
        {
            SizeF size = MeasureString(g, "*", BasicFont);
            // Line height is the measured height of "*" in BasicFont; if that is 14, then 2.5
            // lines gives 35.
            size.Height = size.Height * _numberOfLines;
            return new RectangleF(0, 0, size.Width, size.Height);
        }

        public override void SizeData(ref int y, Graphics g, ref int pageNumber)
        {
            var size = SizeOfData(g);

            // Passes the would-be bottom edge to StartNewPage, which receives y and pageNumber by
            // reference.
            StartNewPage(y + (int)size.Height, ref y, ref pageNumber);
        }

        public override void Print(ref int y, Graphics g, ref int pageNumber, ref object continueAt)
        {
            if (ShouldPrint(ref pageNumber, ref continueAt, ref y))
            {
                // The height is truncated to int, so 35.7 advances y by 35.
                y = y + (int)SizeOfData(g).Height;
            }
        }
    }
}
