/*
 * Adds a DrawRectangle overload taking a RectangleF, unpacking it into the Graphics overload that
 * takes four floats.
 */
using System.Drawing;

namespace FenveZa.Services.Printing.Extensions
{
    public static class DrawingExtensions
    {
        public static void DrawRectangle(this Graphics g, Pen pen, RectangleF rect)
        {
            g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
        }
    }
}
