/*
 * Draws one character of a digital label as a seven-segment LED glyph with WPF drawing calls,
 * overriding the base class drawing hook. DrawCharacter draws dots, colons and plus signs with
 * their own geometry and returns early. For any other character it picks a list of lit segment
 * numbers, paints all seven segments with DimmedBrush, then paints the lit ones with Foreground
 * under LedOpacity. DrawSegment turns a segment number from 1 to 7 into a stroked line placed from
 * the bounds alone. Foreground, DimmedBrush and LedOpacity are inherited, so every glyph takes its
 * colors from the base class.
 */
namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Media;

	/// <summary>
	/// Renders characters as a seven-segment display.
	/// </summary>
	internal class DigitalLabelSegment7Normal: DigitalLabelBase {
		//// ################################
		//// ##   Private Methods          ##
		//// ################################

		private static void DrawSegment(DrawingContext ctx, Rect bounds, Brush brush, int index) {
			// This is an absolute Y coordinate, offset by Top, and it is where the middle
			// segment's line runs.
			double halfHeight = bounds.Top + bounds.Height / 2;
			// Stroke width scales with the cell height, so a height of 42 gives a thickness of 2.
			// All insets below are multiples of it.
			double thickness = bounds.Height / 21;
			Pen pen = new Pen();
			pen.Brush = brush;
			// Triangle caps give each segment pointed ends, which is why segments are inset by 1.5
			// thicknesses from the corners instead of 0.5.
			pen.EndLineCap = PenLineCap.Triangle;
			pen.StartLineCap = PenLineCap.Triangle;
			pen.Thickness = thickness;

			// If index is outside 1 to 7, no case matches and both endpoints stay at the origin.
			Point ep1 = new Point(0, 0), ep2 = new Point(0, 0);
			switch (index) {
				case 1:
					// top
					ep1.X = bounds.Left + thickness * 1.5;
					// Half a thickness down puts the outer edge of the stroke on the top edge of
					// bounds.
					ep1.Y = bounds.Top + thickness * 0.5;
					ep2.X = bounds.Right - thickness * 1.5;
					ep2.Y = ep1.Y;
					break;
				case 2:
					// upper left
					ep1.X = bounds.Left + thickness * 0.5;
					ep1.Y = bounds.Top + thickness * 1.5;
					ep2.X = ep1.X;
					// Upper vertical segments stop one thickness above halfHeight to leave a gap
					// for the middle segment. With Top 0 and Height 42, thickness is 2, halfHeight
					// is 21, and this segment runs from y 3 to y 19.
					ep2.Y = halfHeight - thickness;
					break;
				case 3:
					// upper right
					ep1.X = bounds.Right - thickness * 0.5;
					ep1.Y = bounds.Top + thickness * 1.5;
					ep2.X = ep1.X;
					ep2.Y = halfHeight - thickness;
					break;
				case 4:
					// lower left
					ep1.X = bounds.Left + thickness * 0.5;
					// Lower vertical segments start one thickness below halfHeight, which mirrors
					// the upper ones: from y 23 to y 37 for a height of 42.
					ep1.Y = halfHeight + thickness;
					ep2.X = ep1.X;
					ep2.Y = bounds.Bottom - thickness * 1.5;
					break;
				case 5:
					// lower right
					ep1.X = bounds.Right - thickness * 0.5;
					ep1.Y = halfHeight + thickness;
					ep2.X = ep1.X;
					ep2.Y = bounds.Bottom - thickness * 1.5;
					break;
				case 6:
					// bottom
					ep1.X = bounds.Left + thickness * 1.5;
					ep1.Y = bounds.Bottom - thickness * 0.5;
					ep2.X = bounds.Right - thickness * 1.5;
					ep2.Y = ep1.Y;
					break;
				case 7:
					// middle
					ep1.X = bounds.Left + thickness * 1.5;
					ep1.Y = halfHeight;
					ep2.X = bounds.Right - thickness * 1.5;
					ep2.Y = ep1.Y;
					break;
			}

			ctx.DrawLine(pen, ep1, ep2);
		}

		//// ################################
		//// ##   Protected Methods        ##
		//// ################################

		/// <summary>
		/// Returns whether the specified character is a point or a colon.
		/// </summary>
		/// <param name="value">The character to check.</param>
		/// <returns>
		/// True if the character is a point or a colon; otherwise false.
		/// </returns>
		protected override bool IsSeparator(char value) {
			// Only these two characters count, and both get their own drawing branch in
			// DrawCharacter.
			return ((value == '.') || (value == ':'));
		}

		/// <summary>
		/// Draws the character within the specified drawing context.
		/// </summary>
		/// <param name="ctx">The drawing context.</param>
		/// <param name="bounds">The bounding rectangle within the segment.</param>
		/// <param name="value">The character to draw.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		protected override void DrawCharacter(DrawingContext ctx, Rect bounds, char value) {
			// Each branch of the switch either returns early or assigns an array, so the loop at
			// the end never sees null.
			int[] segments = null;

			//
			// Retrieve array of segments to render
			//  following seven-segment display layout
			//
			//    1
			//  2   3
			//    7
			//  4   5
			//    6
			//

			switch (value) {
				case '.': {
						// The dot is 60% of the cell width, with a 20% margin on each side, and it
						// rests on the bottom edge. A width of 10 gives a diameter of 6 starting
						// at Left + 2.
						double dotWidth = bounds.Width * .6;
						double left = bounds.Left + bounds.Width * .2;
						EllipseGeometry eg;

						// Pop runs in finally, so the pushed opacity is removed even if drawing
						// throws and does not leak into later drawing.
						ctx.PushOpacity(LedOpacity);
						try {
							eg = new EllipseGeometry(new Rect(left, bounds.Bottom - dotWidth, dotWidth, dotWidth));
							ctx.DrawGeometry(Foreground, null, eg);
						} finally {
							ctx.Pop();
						}
						return;
					}
				case ':': {
						double cw = bounds.Width * .6;
						double left = bounds.Left + bounds.Width * .2;
						EllipseGeometry eg;

						ctx.PushOpacity(LedOpacity);
						try {
							// The two colon dots are centered at one quarter and three quarters of
							// the height. With Height 40 and Width 10, cw is 6 and the first dot's
							// top is Top + 7.
							eg = new EllipseGeometry(new Rect(left, bounds.Top + bounds.Height / 4 - cw / 2, cw, cw));
							ctx.DrawGeometry(Foreground, null, eg);

							eg = new EllipseGeometry(new Rect(left, bounds.Top + bounds.Height * 3 / 4 - cw / 2, cw, cw));
							ctx.DrawGeometry(Foreground, null, eg);
						} finally {
							ctx.Pop();
						}
						return;
					}
				// The plus is four arms with a gap of one thickness around the center. Like the
				// dot and colon, it draws no dimmed unlit segments behind it.
				case '+': {
						// Plus sign display
						double centerX = (bounds.Left + bounds.Right) / 2;
						double centerY = (bounds.Top + bounds.Bottom) / 2;
						double thickness = bounds.Height / 21;
						Pen pen = new Pen();
						pen.Brush = Foreground;
						pen.EndLineCap = PenLineCap.Triangle;
						pen.StartLineCap = PenLineCap.Triangle;
						pen.Thickness = thickness;

						Point ep1 = new Point(0, 0), ep2 = new Point(0, 0);
						ep1.X = centerX;
						ep1.Y = bounds.Top + thickness * 1.5;
						ep2.X = centerX;
						ep2.Y = centerY - thickness;
						ctx.DrawLine(pen, ep1, ep2);

						ep1.X = centerX;
						ep1.Y = centerY + thickness;
						ep2.X = centerX;
						ep2.Y = bounds.Bottom - thickness * 1.5;
						ctx.DrawLine(pen, ep1, ep2);

						ep1.X = bounds.Left + thickness * 1.5;
						ep1.Y = centerY;
						ep2.X = centerX - thickness;
						ep2.Y = centerY;
						ctx.DrawLine(pen, ep1, ep2);

						ep1.X = centerX + thickness;
						ep1.Y = centerY;
						ep2.X = bounds.Right - thickness * 1.5;
						ep2.Y = centerY;
						ctx.DrawLine(pen, ep1, ep2);
						return;
					}
				// Order within each array does not matter, because every listed segment is drawn
				// on its own with the same brush.
				case '0':
					segments = new int[] { 1, 2, 4, 6, 3, 5 };
					break;
				case '1':
					segments = new int[] { 3, 5 };
					break;
				case '2':
					segments = new int[] { 1, 3, 7, 4, 6 };
					break;
				case '3':
					segments = new int[] { 1, 3, 7, 5, 6 };
					break;
				case '4':
					segments = new int[] { 2, 7, 3, 5 };
					break;
				case '5':
					segments = new int[] { 1, 2, 7, 5, 6 };
					break;
				case '6':
					segments = new int[] { 1, 2, 7, 4, 5, 6 };
					break;
				case '7':
					segments = new int[] { 1, 3, 5 };
					break;
				case '8':
					segments = new int[] { 1, 2, 3, 4, 5, 6, 7 };
					break;
				case '9':
					segments = new int[] { 1, 2, 3, 7, 5, 6 };
					break;
				// Space lights nothing, but it still falls through to the loop that draws all
				// seven dimmed segments.
				case ' ':
					segments = new int[] { };
					break;
				case 'A':
				case 'a':
					segments = new int[] { 1, 2, 3, 4, 5, 7 };
					break;
				case 'b':
				case 'B':
					segments = new int[] { 2, 4, 6, 5, 7 };
					break;
				case 'c':
					segments = new int[] { 7, 4, 6 };
					break;
				case 'C':
					segments = new int[] { 1, 2, 4, 6 };
					break;
				case 'd':
				case 'D':
					segments = new int[] { 3, 5, 6, 4, 7 };
					break;
				case 'e':
				case 'E':
					segments = new int[] { 1, 2, 4, 6, 7 };
					break;
				case 'f':
				case 'F':
					segments = new int[] { 1, 2, 4, 7 };
					break;
				case 'g':
				case 'G':
					segments = new int[] { 1, 2, 4, 6, 5 };
					break;
				// Where the lowercase and uppercase letters have separate cases, they get
				// different shapes, as with h and H here.
				case 'h':
					segments = new int[] { 2, 4, 5, 7 };
					break;
				case 'H':
					segments = new int[] { 2, 4, 3, 5, 7 };
					break;
				case 'i':
					segments = new int[] { 5 };
					break;
				case 'I':
					segments = new int[] { 3, 5 };
					break;
				case 'j':
				case 'J':
					segments = new int[] { 3, 5, 6, 4 };
					break;
				case 'k':
				case 'K':
					segments = new int[] { 2, 4, 7, 6 };
					break;
				case 'l':
					segments = new int[] { 2, 4 };
					break;
				case 'L':
					segments = new int[] { 2, 4, 6 };
					break;
				case 'm':
				case 'M':
					segments = new int[] { 1, 2, 4, 3, 5 };
					break;
				case 'n':
				case 'N':
					segments = new int[] { 4, 7, 5 };
					break;
				case 'o':
					segments = new int[] { 4, 5, 6, 7 };
					break;
				case 'O':
					segments = new int[] { 1, 2, 4, 6, 3, 5 };
					break;
				case 'p':
				case 'P':
					segments = new int[] { 1, 2, 4, 7, 3 };
					break;
				case 'q':
				case 'Q':
					segments = new int[] { 1, 2, 7, 3, 5 };
					break;
				case 'r':
				case 'R':
					segments = new int[] { 7, 4 };
					break;
				case 's':
				case 'S':
					segments = new int[] { 1, 2, 7, 5, 6 };
					break;
				case 't':
					segments = new int[] { 3, 5, 7 };
					break;
				case 'T':
					segments = new int[] { 1, 3, 5 };
					break;
				case 'u':
				case 'U':
					segments = new int[] { 4, 6, 5, 2, 3 };
					break;
				case 'v':
				case 'V':
					// v, w and x share the same segment set, so they look identical on the
					// display.
					segments = new int[] { 4, 6, 5 };
					break;
				case 'w':
				case 'W':
					segments = new int[] { 4, 6, 5 };
					break;
				case 'x':
				case 'X':
					segments = new int[] { 4, 6, 5 };
					break;
				case 'y':
				case 'Y':
					segments = new int[] { 2, 7, 3, 5, 6 };
					break;
				case 'z':
				case 'Z':
					segments = new int[] { 1, 3, 7, 4, 6 };
					break;
				// Any character not matched above, including other punctuation, lights only the
				// middle segment.
				default:
					// Any other character is shown as a dash
					segments = new int[] { 7 };
					break;
			}

			// All seven segments are first drawn with DimmedBrush as the unlit background, and the
			// lit segments are painted over them.
			for (int i = 1; i <= 7; i++) {
				DrawSegment(ctx, bounds, DimmedBrush, i);
			}

			// The opacity applies only to the lit segments; the dimmed background drawn above
			// stays at full opacity.
			ctx.PushOpacity(LedOpacity);
			try {
				foreach (int s in segments) {
					DrawSegment(ctx, bounds, Foreground, s);
				}
			} finally {
				ctx.Pop();
			}
		}
	}
}
