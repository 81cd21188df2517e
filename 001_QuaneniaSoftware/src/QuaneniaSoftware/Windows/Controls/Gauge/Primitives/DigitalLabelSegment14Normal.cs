/*
 * Renders one character cell of a fourteen-segment LED display with WPF drawing calls.
 * DrawCharacter maps a character to a list of lit segment numbers, paints all fourteen segments
 * with the dimmed brush, then repaints the lit ones with the foreground brush under LED opacity,
 * so unlit segments stay faintly visible. __DrawSegment turns a segment number into a line between
 * two points taken from the cell bounds, with a stroke width of one twenty-first of the cell
 * height. The period and colon skip the segments and draw filled circles instead, and IsSeparator
 * reports exactly those two characters.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	/// <summary>
	/// Represents a 14 segment normal LED.
	/// </summary>
	internal class DigitalLabelSegment14Normal : DigitalLabelBase {

		/// <summary>
		/// Draws a segment in the parent using a specified brush.
		/// </summary>
		/// <param name="drawingContext">The <see cref="DrawingContext"/> to use for rendering.</param>
		/// <param name="bounds">The bounds of the parent within which to draw.</param>
		/// <param name="brush">The <see cref="Brush"/> used to draw the segment.</param>
		/// <param name="seg">The index of the segment to draw.</param>
		private static void __DrawSegment(DrawingContext drawingContext, Rect bounds, Brush brush, Int32 seg) {
			// The cell height is divided into 21 stroke widths, and every offset below is a
			// multiple of that width; a cell 42 high gives a stroke of 2.
			const Int32 PARENT_SEGMENT_COUNT = 21;

			// Calculate the actual drawing dimensions
			Double cx = bounds.Left + bounds.Width / 2.0;
			Double cy = bounds.Top + bounds.Height / 2.0;

			// Set defaults
			Double size = bounds.Height / PARENT_SEGMENT_COUNT;  // Height based, since xOff is affected by actual width
			// Triangle caps give each segment pointed ends. Outer segments sit half a stroke in
			// from the edge, so the outer side of the stroke meets the bounds. Their ends stop 1.5
			// strokes from the corners, so neighbouring segments don't run into each other.
			Pen pen = new Pen {
				Brush = brush,
				EndLineCap = PenLineCap.Triangle,
				StartLineCap = PenLineCap.Triangle,
				Thickness = size
			};
			Point pt1 = new Point(0, 0);
			Point pt2 = new Point(0, 0);

			// From the coordinates: 1 and 6 are top and bottom bars, 2 to 5 are the outer
			// verticals, 10 and 11 are the left and right halves of the middle bar, 8 and 13 are
			// the centre verticals, and 7, 9, 12 and 14 are diagonals. For bounds (0,0,12,42),
			// size is 2 and cy is 21, so case 1 runs from (3,1) to (9,1) and case 2 runs at x=1
			// from y=3 to y=19.
			switch (seg) {
				case 1:
					pt1.X = bounds.Left + size * 1.5;
					pt1.Y = bounds.Top + size * 0.5;
					pt2.X = bounds.Right - size * 1.5;
					pt2.Y = pt1.Y;
					break;
				case 2:
					pt1.X = bounds.Left + size * 0.5;
					pt1.Y = bounds.Top + size * 1.5;
					pt2.X = pt1.X;
					// Vertical segments stop one stroke short of the centre line so they clear the
					// middle bar drawn at cy.
					pt2.Y = cy - size;
					break;
				case 3:
					pt1.X = bounds.Right - size * 0.5;
					pt1.Y = bounds.Top + size * 1.5;
					pt2.X = pt1.X;
					pt2.Y = cy - size;
					break;
				case 4:
					pt1.X = bounds.Left + size * 0.5;
					pt1.Y = cy + size;
					pt2.X = pt1.X;
					pt2.Y = bounds.Bottom - size * 1.5;
					break;
				case 5:
					pt1.X = bounds.Right - size * 0.5;
					pt1.Y = cy + size;
					pt2.X = pt1.X;
					pt2.Y = bounds.Bottom - size * 1.5;
					break;
				case 6:
					pt1.X = bounds.Left + size * 1.5;
					pt1.Y = bounds.Bottom - size * 0.5;
					pt2.X = bounds.Right - size * 1.5;
					pt2.Y = pt1.Y;
					break;
				case 7:
					pt1.X = bounds.Left + size * 1.5;
					pt1.Y = bounds.Top + size * 1.5;
					// Each diagonal runs from an inner corner to a point one stroke diagonally off
					// the centre, leaving the centre for the vertical and horizontal inner
					// segments.
					pt2.X = cx - size;
					pt2.Y = cy - size;
					break;
				case 8:
					pt1.X = cx;
					pt1.Y = bounds.Top + size * 1.5;
					pt2.X = pt1.X;
					pt2.Y = cy - size;
					break;
				case 9:
					pt1.X = bounds.Right - size * 1.5;
					pt1.Y = bounds.Top + size * 1.5;
					pt2.X = cx + size;
					pt2.Y = cy - size;
					break;
				case 10:
					pt1.X = bounds.Left + size * 1.5;
					pt1.Y = cy;
					pt2.X = cx - size;
					pt2.Y = pt1.Y;
					break;
				case 11:
					pt1.X = bounds.Right - size * 1.5;
					pt1.Y = cy;
					pt2.X = cx + size;
					pt2.Y = pt1.Y;
					break;
				case 12:
					pt1.X = cx - size;
					pt1.Y = cy + size;
					pt2.X = bounds.Left + size * 1.5;
					pt2.Y = bounds.Bottom - size * 1.5;
					break;
				case 13:
					pt1.X = cx;
					pt1.Y = cy + size;
					pt2.X = pt1.X;
					pt2.Y = bounds.Bottom - size * 1.5;
					break;
				case 14:
					pt1.X = cx + size;
					pt1.Y = cy + size;
					pt2.X = bounds.Right - size * 1.5;
					pt2.Y = bounds.Bottom - size * 1.5;
					break;
			}

			drawingContext.DrawLine(pen, pt1, pt2);
		}

		/// <summary>
		/// Returns whether the specified character is a separator.
		/// </summary>
		/// <param name="char">The character.</param>
		/// <returns>
		/// <see langword="true"/> if the specified character is a separator; otherwise <see langword="false"/>.
		/// </returns>
		protected override Boolean IsSeparator(Char @char) {
			// These are the same two characters that DrawCharacter renders as circles instead of
			// segments.
			return ((@char == '.') || (@char == ':'));
		}

		/// <summary>
		/// Draws the specified character.
		/// </summary>
		/// <param name="drawingContext">The <see cref="DrawingContext"/> to use for rendering.</param>
		/// <param name="bounds">The bounds of the parent.</param>
		/// <param name="char">The character.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		protected override void DrawCharacter(DrawingContext drawingContext, Rect bounds, Char @char) {
			// Starts empty so that a case can light no segments at all.
			Int32[] dims = { };

			switch (@char) {
				case '.':
					// The diameter is 60% of the width and the left edge is at 20%, which centres
					// the dot horizontally; it rests on the cell bottom. With a width of 10, the
					// dot spans x 2 to 8.
					Double circSize = bounds.Width * 0.6;
					Double cx = bounds.Left + bounds.Width * 0.2;
					// The try/finally keeps PushOpacity and Pop paired if drawing throws. The
					// early return skips the dimmed segments, so no unlit segments show behind the
					// dot.
					drawingContext.PushOpacity(LedOpacity);
					try {
						drawingContext.DrawGeometry(Foreground, null, new EllipseGeometry(new Rect(cx, bounds.Bottom - circSize, circSize, circSize)));
					} finally {
						drawingContext.Pop();
					}
					return;
				case '/':
					dims = new[] { 9, 12 };

					break;
				case '0':
					dims = new[] { 1, 2, 4, 6, 3, 5 };
					break;
				case '1':
					dims = new[] { 3, 5 };
					break;
				case '2':
					dims = new[] { 1, 3, 10, 11, 4, 6 };
					break;
				case '3':
					dims = new[] { 1, 3, 5, 6, 10, 11 };
					break;
				case '4':
					dims = new[] { 2, 10, 11, 3, 5 };
					break;
				case '5':
					dims = new[] { 1, 2, 10, 11, 5, 6 };
					break;
				case '6':
					dims = new[] { 1, 2, 4, 6, 5, 10, 11 };
					break;
				case '7':
					dims = new[] { 1, 3, 5 };
					break;
				case '8':
					dims = new[] { 1, 2, 4, 6, 3, 5, 10, 11 };
					break;
				case '9':
					dims = new[] { 1, 2, 10, 11, 3, 5, 6 };
					break;
				case ':':
					Double circ2Size = bounds.Width * 0.6;
					Double cx2 = bounds.Left + bounds.Width * 0.2;
					drawingContext.PushOpacity(LedOpacity);
					try {
						// The two dots are centred at one quarter and three quarters of the
						// height. With a height of 40 and a width of 10, the diameter is 6, so the
						// tops land at 7 and 27.
						drawingContext.DrawGeometry(Foreground, null, new EllipseGeometry(new Rect(cx2, bounds.Top + bounds.Height / 4.0 - circ2Size / 2, circ2Size, circ2Size)));
						drawingContext.DrawGeometry(Foreground, null, new EllipseGeometry(new Rect(cx2, bounds.Top + bounds.Height * 0.75 - circ2Size / 2, circ2Size, circ2Size)));
					} finally {
						drawingContext.Pop();
					}
					return;
				case 'A':
					dims = new[] { 1, 2, 3, 4, 5, 10, 11 };
					break;
				case 'B':
					// B uses the centre verticals 8 and 13 rather than the left verticals, which
					// sets it apart from 8.
					dims = new[] { 1, 13, 8, 6, 3, 5, 11, 10 };
					break;
				case 'C':
					dims = new[] { 1, 2, 4, 6 };
					break;
				case 'D':
					dims = new[] { 1, 6, 3, 5, 8, 13 };
					break;
				case 'E':
					dims = new[] { 1, 2, 4, 6, 10 };
					break;
				case 'F':
					dims = new[] { 1, 2, 4, 10 };
					break;
				case 'G':
					dims = new[] { 1, 2, 4, 6, 5, 11 };
					break;
				case 'H':
					dims = new[] { 10, 2, 4, 11, 3, 5 };
					break;
				case 'I':
					dims = new[] { 1, 8, 13, 6 };
					break;
				case 'J':
					dims = new[] { 3, 5, 6, 4 };
					break;
				case 'K':
					dims = new[] { 2, 4, 10, 9, 14 };
					break;
				case 'L':
					dims = new[] { 2, 4, 6 };
					break;
				case 'M':
					dims = new[] { 2, 4, 7, 9, 3, 5 };
					break;
				case 'N':
					dims = new[] { 2, 4, 7, 14, 3, 5 };
					break;
				case 'O':
					dims = new[] { 1, 2, 4, 6, 3, 5 };
					break;
				case 'P':
					dims = new[] { 1, 3, 10, 11, 2, 4 };
					break;
				case 'Q':
					dims = new[] { 1, 2, 3, 4, 5, 6, 14 };
					break;
				case 'R':
					dims = new[] { 1, 2, 4, 3, 11, 10, 14 };
					break;
				case 'S':
					dims = new[] { 1, 2, 10, 11, 5, 6 };
					break;
				case 'T':
					dims = new[] { 1, 8, 13 };
					break;
				case 'U':
					dims = new[] { 2, 4, 6, 3, 5 };
					break;
				case 'V':
					dims = new[] { 2, 4, 12, 9 };
					break;
				case 'W':
					dims = new[] { 2, 4, 12, 14, 5, 3 };
					break;
				case 'X':
					dims = new[] { 7, 14, 9, 12 };
					break;
				case 'Y':
					dims = new[] { 7, 9, 13 };
					break;
				case 'Z':
					dims = new[] { 1, 9, 12, 6 };
					break;
				case '\\':
					dims = new[] { 7, 14 };
					break;
				case 'a':
					dims = new[] { 4, 10, 14, 6 };
					break;
				case 'b':
					dims = new[] { 2, 4, 10, 14, 6 };
					break;
				case 'c':
					dims = new[] { 10, 11, 4, 6 };
					break;
				case 'd':
					dims = new[] { 3, 11, 12, 6, 5 };
					break;
				case 'e':
					dims = new[] { 4, 10, 12, 6 };
					break;
				case 'f':
					dims = new[] { 1, 2, 4, 10 };
					break;
				case 'g':
					dims = new[] { 1, 2, 10, 9, 4, 6 };
					break;
				case 'h':
					dims = new[] { 2, 10, 11, 4, 5 };
					break;
				case 'i':
					// Lowercase i lights only the lower centre vertical.
					dims = new[] { 13 };
					break;
				case 'j':
					dims = new[] { 3, 5, 6 };
					break;
				case 'k':
					dims = new[] { 8, 13, 11, 14 };
					break;
				case 'l':
					dims = new[] { 8, 13 };
					break;
				case 'm':
					dims = new[] { 4, 10, 13, 11, 5 };
					break;
				case 'n':
					dims = new[] { 4, 10, 11, 5 };
					break;
				case 'o':
					dims = new[] { 4, 10, 11, 5, 6 };
					break;
				case 'p':
					dims = new[] { 1, 2, 9, 10, 4 };
					break;
				case 'q':
					dims = new[] { 1, 2, 10, 11, 3, 5 };
					break;
				case 'r':
					dims = new[] { 4, 10 };
					break;
				case 's':
					dims = new[] { 11, 14, 6 };
					break;
				case 't':
					dims = new[] { 8, 10, 11, 13 };
					break;
				case 'u':
					dims = new[] { 4, 6, 5 };
					break;
				case 'v':
					dims = new[] { 4, 12 };
					break;
				case 'w':
					dims = new[] { 4, 12, 14, 5 };
					break;
				case 'x':
					dims = new[] { 7, 14, 9, 12 };
					break;
				case 'y':
					dims = new[] { 7, 8, 13 };
					break;
				case 'z':
					dims = new[] { 10, 12, 6 };
					break;
				case '-':
					dims = new[] { 10, 11 };
					break;
				case '+':
					dims = new[] { 8, 13, 10, 11 };
					break;
				case ' ':
					// A space lights nothing, so only the dimmed segments appear.
					dims = new Int32[] { };
					break;
				default:
					// Any character without its own case lights only segment 11, the right half of
					// the middle bar.
					dims = new[] { 11 };
					break;
			}

			// All fourteen segments are painted dimmed first, so the lit segments drawn afterwards
			// cover them; drawing in the other order would hide the lit ones.
			for (Int32 seg = 1; seg <= 14; ++seg) {
				DigitalLabelSegment14Normal.__DrawSegment(drawingContext, bounds, this.DimmedBrush, seg);
			}

			// The opacity applies only to the lit segments; the dimmed pass above is drawn without
			// it.
			drawingContext.PushOpacity(LedOpacity);
			try {
				for (Int32 i = 0; i < dims.Length; ++i) {
					DigitalLabelSegment14Normal.__DrawSegment(drawingContext, bounds, this.Foreground, dims[i]);
				}
			} finally {
				// Pops the opacity pushed above, keeping the drawing context stack balanced for
				// the next character.
				drawingContext.Pop();
			}
		}
	}
}
