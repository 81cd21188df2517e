/*
 * Draws text as seven-segment style glyphs with slanted, trapezoid-shaped segments on a WPF
 * DrawingContext. DrawCharacter maps each character to a list of segment numbers, and DrawSegment
 * turns each number into a closed polygon scaled to the character's bounds and fills it. Numbers 1
 * to 7 are the classic seven segments, 8 to 13 are diagonal, cross and bar shapes, and 14 to 21
 * are small lozenges that build the two rings of '%'. For ordinary characters, all seven classic
 * segments are first painted with the dimmed brush and the lit ones are then painted over them at
 * LED opacity. '.' and ':' skip segments and are drawn as round dots.
 */
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Represents a labels that draws digits and segment-based shapes using 7-segment digits with a trapezoid display.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
	internal class DigitalLabelSegment7Trapezoid : DigitalLabelBase
	{

		#region Static Methods

		/// <summary>
		/// Draws a segment in a number.
		/// </summary>
		/// <param name="dc">The <see cref="DrawingContext"/> to use.</param>
		/// <param name="bounds">The bounds.</param>
		/// <param name="brush">The <see cref="Brush"/> to use.</param>
		/// <param name="segmentNumber">The segment number.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		private static void DrawSegment(DrawingContext dc, Rect bounds, Brush brush, int segmentNumber) {
			// The glyph uses 80% of the cell width, and basex shifts it right by 10% of that glyph
			// width. Every vertex below is a fraction of wFull across and of h (in sixths) down
			// from this origin.
			double wFull = bounds.Width * 0.8;
			double h = bounds.Height;
			double basex = bounds.Left + wFull * 0.1;
			double basey = bounds.Top;
			// A small horizontal inset used only by the horizontal bars (1, 6 and 7). It pulls
			// their ends inward so a gap stays visible where they meet the vertical segments.
			double off = bounds.Width * 0.0125;
			
			// Stays null for any segment number outside 1 to 21, which the check after the switch
			// turns into a no-op.
			PathFigure figure = null;
			switch (segmentNumber) {
				// Top bar: a trapezoid whose top edge is full width and whose lower edge at h/6
				// spans only the middle third. For a 30 by 60 cell, wFull = 24, off = 0.375 and
				// h/6 = 10. The top edge runs from basex+0.375 to basex+23.625, and the lower edge
				// at top+10 runs from basex+8.375 to basex+15.625.
				case 1:
					{
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + off, basey);
						figure.Segments.Add(new LineSegment(new Point(basex - off + wFull * 2 / 3 + wFull * 1 / 3, basey), true));
						figure.Segments.Add(new LineSegment(new Point(basex - off + wFull * 2 / 3, basey + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + off + wFull * 1 / 3, basey + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Upper-left vertical: the outer edge runs down x = 0 to 2h/6, and the inner edge
				// runs down x = wFull/3 from h/6 to 2.5h/6. It closes in a tip at (wFull/6, h/2)
				// so it meets segments 4 and 7 at a point.
				case 2:
					{
						figure = new PathFigure();
						figure.StartPoint = new Point(basex, basey);
						figure.Segments.Add(new LineSegment(new Point(basex + wFull / 3, basey + h / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull / 3, basey + h * 2.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull / 2 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex, basey + h * 2 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Upper-right vertical: the mirror of segment 2, with the outer edge on x = wFull
				// and the tip at (5/6·wFull, h/2).
				case 3:
					{
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + wFull * 2 / 3, basey + h * 1 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3 + wFull * 1 / 3, basey), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3 + wFull * 1 / 3, basey + h * 2 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3 + wFull * 1 / 2 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3, basey + h * 2.5 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Lower-left vertical: segment 2 flipped about the middle line. It starts at the
				// shared tip (wFull/6, h/2) and ends at the bottom-left corner.
				case 4:
					{
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + wFull * 1 / 2 / 3, basey + h * 3 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1 / 3, basey + h * 3.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1 / 3, basey + h * 5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex, basey + h), true));
						figure.Segments.Add(new LineSegment(new Point(basex, basey + h * 4 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Lower-right vertical: segment 3 flipped about the middle line, sharing the tip
				// at (5/6·wFull, h/2) with segments 3 and 7.
				case 5:
					{
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + wFull * 2 / 3 + wFull * 1 / 2 / 3, basey + h * 3 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3 + wFull / 3, basey + h * 4 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3 + wFull / 3, basey + h), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3, basey + h * 5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3, basey + h * 3.5 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Bottom bar: segment 1 upside down. The short edge is at 5h/6, the full-width
				// edge is at the bottom, and both edges are inset by off.
				case 6:
					{
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + off + wFull / 3, basey + h * 5 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex - off + wFull * 2 / 3, basey + h * 5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex - off + wFull * 2 / 3 + wFull / 3, basey + h), true));
						figure.Segments.Add(new LineSegment(new Point(basex + off, basey + h), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Middle bar: a hexagon one sixth of the height thick (2.5h/6 to 3.5h/6). It is
				// pointed at both ends, at wFull/6 and 5/6·wFull on the centre line, so it fits
				// between the tips of the four verticals.
				case 7:
					{
						figure = new PathFigure();
						figure.StartPoint = new Point(basex - off + wFull * 2 / 3 + wFull * 1 / 2 / 3, basey + h * 3 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex - off + wFull * 2 / 3, basey + h * 2.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + off + wFull * 1 / 3, basey + h * 2.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + off + wFull * 1 / 2 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + off + wFull * 1 / 3, basey + h * 3.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex - off + wFull * 2 / 3, basey + h * 3.5 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Forward slash, built as two slanted halves joined at the centre (wFull/2, h/2).
				// The upper half reaches the top-right corner region and the lower half reaches
				// the bottom-left. Used alone for '/', with 9 for '*' and 'X', and for the bar of
				// '%'.
				case 8:
					{
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + wFull * 1.5 / 3, basey + h * 2 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2.5 / 3, basey), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 3 / 3, basey + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + h * 4 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 0.5 / 3, basey + h), true));
						figure.Segments.Add(new LineSegment(new Point(basex, basey + h * 5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Backslash, the mirror of segment 8, with halves running to the top-left and
				// bottom-right and meeting at the centre.
				case 9:
					{
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + wFull * 1 / 3, basey + h * 3 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex, basey + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 0.5 / 3, basey), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + h * 2 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 3 / 3, basey + h * 5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2.5 / 3, basey + h * 6 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + h * 4 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Vertical bar of '+', spanning x from 2.5/6 to 3.5/6 of wFull over the full
				// height. Both sides are pinched to the centre point (wFull/2, h/2), so it meets
				// segment 11 at a single point.
				case 10:
					{
						double w = wFull * 3.5 * 0.5 / 3;
						double h1 = h * 2 / 6;
						
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + w, basey + h1);
						figure.Segments.Add(new LineSegment(new Point(basex + w, basey), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2.5 * 0.5 / 3, basey), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2.5 * 0.5 / 3, basey + h * 2 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2.5 * 0.5 / 3, basey + h * 4 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2.5 * 0.5 / 3, basey + h * 6 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w, basey + h * 6 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w, basey + h * 4 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Full-width horizontal bar between 2.5h/6 and 3.5h/6, pinched to the centre point
				// in the same way as segment 10. Used for '-' and with segment 10 for '+'.
				case 11:
					{
						double h1 = basey + h * 2.5 / 6;
						double h2 = basey + h * 3.5 / 6;
						
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + wFull * 1 / 3, h1);
						figure.Segments.Add(new LineSegment(new Point(basex, h1), true));
						figure.Segments.Add(new LineSegment(new Point(basex, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1 / 3, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 3 / 3, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 3 / 3, h1), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3, h1), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// The same shape as segment 11, raised by 0.75h/6, giving the upper stroke of '='.
				case 12:
					{
						double off2 = h * 0.75 / 6;
						double h1 = basey - off2 + h * 2.5 / 6;
						double h2 = basey - off2 + h * 3.5 / 6;
						
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + wFull * 1 / 3, h1);
						figure.Segments.Add(new LineSegment(new Point(basex, h1), true));
						figure.Segments.Add(new LineSegment(new Point(basex, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1 / 3, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey - off2 + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 3 / 3, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 3 / 3, h1), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3, h1), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey - off2 + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// The same shape as segment 11, lowered by 0.75h/6, giving the lower stroke of
				// '='. Segments 12 and 13 stay 1.5h/6 apart.
				case 13:
					{
						double off2 = h * 0.75 / 6;
						double h1 = basey + off2 + h * 2.5 / 6;
						double h2 = basey + off2 + h * 3.5 / 6;
						
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + wFull * 1 / 3, h1);
						figure.Segments.Add(new LineSegment(new Point(basex, h1), true));
						figure.Segments.Add(new LineSegment(new Point(basex, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1 / 3, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + off2 + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 3 / 3, h2), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 3 / 3, h1), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 2 / 3, h1), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 / 3, basey + off2 + h * 3 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Small horizontal lozenge near the top-left, from wFull/6 to about 0.29·wFull and
				// from 0.5h/6 to h/6. It is the top of the upper ring of '%'.
				case 14:
					{
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + wFull * 0.5 / 3, basey + h * 0.5 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 * 0.5 / 3, basey + h * 0.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.75 * 0.5 / 3, basey + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 * 0.5 / 3, basey + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 0.5 / 3, basey + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 0.75 * 0.5 / 3, basey + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Small vertical lozenge, the left side of the upper '%' ring. w and h1 evaluate
				// to zero here, so the shape sits at the base offsets.
				case 15:
					{
						double w = wFull * 0 * 0.5 / 3;
						double h1 = h * 0 / 6;
						
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + w + wFull * 0.5 * 0.5 / 3, basey + h1 + h * 1 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.5 * 0.5 / 3, basey + h1 + h * 1.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.75 * 0.5 / 3, basey + h1 + h * 1.75 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.5 / 3, basey + h1 + h * 1.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 1 * 0.5 / 3, basey + h1 + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.75 * 0.5 / 3, basey + h1 + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// The same lozenge as segment 15 moved right by wFull/6, forming the right side of
				// the upper '%' ring.
				case 16:
					{
						double w = wFull * 1 * 0.5 / 3;
						double h1 = h * 0 / 6;
						
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + w + wFull * 0.5 * 0.5 / 3, basey + h1 + h * 1 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.5 * 0.5 / 3, basey + h1 + h * 1.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.75 * 0.5 / 3, basey + h1 + h * 1.75 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.5 / 3, basey + h1 + h * 1.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 1 * 0.5 / 3, basey + h1 + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.75 * 0.5 / 3, basey + h1 + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Segment 14 moved down by h/6, closing the bottom of the upper '%' ring.
				case 17:
					{
						double off2 = h * 1 / 6;
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + wFull * 0.5 / 3, basey + off2 + h * 0.5 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 * 0.5 / 3, basey + off2 + h * 0.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.75 * 0.5 / 3, basey + off2 + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 1.5 * 0.5 / 3, basey + off2 + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 0.5 / 3, basey + off2 + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + wFull * 0.75 * 0.5 / 3, basey + off2 + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// The lower '%' ring starts here. This is segment 14's shape moved right by
				// 0.75·wFull and down by 3.5h/6, and it forms the ring's top.
				case 18:
					{
						double w = wFull * 4.5 * 0.5 / 3;
						double h1 = h * 3.5 / 6;
						
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + w + wFull * 0.5 / 3, basey + h1 + h * 0.5 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 1.5 * 0.5 / 3, basey + h1 + h * 0.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 1.75 * 0.5 / 3, basey + h1 + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 1.5 * 0.5 / 3, basey + h1 + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.5 / 3, basey + h1 + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.75 * 0.5 / 3, basey + h1 + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Left side of the lower ring: segment 15's shape with the same 0.75·wFull and
				// 3.5h/6 shift as segment 18.
				case 19:
					{
						double w = wFull * 4.5 * 0.5 / 3;
						double h1 = h * 3.5 / 6;
						
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + w + wFull * 0.5 * 0.5 / 3, basey + h1 + h * 1 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.5 * 0.5 / 3, basey + h1 + h * 1.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.75 * 0.5 / 3, basey + h1 + h * 1.75 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.5 / 3, basey + h1 + h * 1.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 1 * 0.5 / 3, basey + h1 + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.75 * 0.5 / 3, basey + h1 + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Right side of the lower ring: the same lozenge as segment 19 but shifted wFull/6
				// further right, matching the spacing of segments 15 and 16.
				case 20:
					{
						double w = wFull * 5.5 * 0.5 / 3;
						double h1 = h * 3.5 / 6;
						
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + w + wFull * 0.5 * 0.5 / 3, basey + h1 + h * 1 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.5 * 0.5 / 3, basey + h1 + h * 1.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.75 * 0.5 / 3, basey + h1 + h * 1.75 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.5 / 3, basey + h1 + h * 1.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 1 * 0.5 / 3, basey + h1 + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.75 * 0.5 / 3, basey + h1 + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
				// Bottom of the lower ring: segment 18 moved down a further h/6, mirroring how
				// segment 17 sits below segment 14.
				case 21:
					{
						double w = wFull * 4.5 * 0.5 / 3;
						double h1 = h * 4.5 / 6;
						figure = new PathFigure();
						figure.StartPoint = new Point(basex + w + wFull * 0.5 / 3, basey + h1 + h * 0.5 / 6);
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 1.5 * 0.5 / 3, basey + h1 + h * 0.5 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 1.75 * 0.5 / 3, basey + h1 + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 1.5 * 0.5 / 3, basey + h1 + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.5 / 3, basey + h1 + h * 1 / 6), true));
						figure.Segments.Add(new LineSegment(new Point(basex + w + wFull * 0.75 * 0.5 / 3, basey + h1 + h * 0.75 / 6), true));
						figure.Segments.Add(new LineSegment(figure.StartPoint, true));
						figure.IsClosed = true;
					} break;
			}
			// An unknown segment number draws nothing and does not throw.
			if (figure == null)
				return;

			// Each call builds a fresh one-figure geometry. The null pen means the polygon is only
			// filled, with no outline.
			PathGeometry g = new PathGeometry();
			g.Figures.Add(figure);
			dc.DrawGeometry(brush, null, g);
		}

		#endregion

		#region Override Methods

		/// <summary>
		/// Determines whether a character is a seperator.
		/// </summary>
		/// <param name="c">The character to analyze.</param>
		/// <returns><see langword="true"/> if the character is a separator; otherwise, <see langword="false"/>.</returns>
		protected override bool IsSeparator(char c) {
			// These are the same two characters that DrawCharacter renders as round dots instead
			// of segments.
			return ((c == '.') || (c == ':'));
		}

		/// <summary>
		/// Draws the specified character.
		/// </summary>
		/// <param name="dc">The <see cref="DrawingContext"/> to use.</param>
		/// <param name="controlBounds">The control bounds.</param>
		/// <param name="ch">The character to draw.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void DrawCharacter(DrawingContext dc, Rect controlBounds, char ch) {
			// Filled by the switch with the segment numbers to light. Every path through the
			// switch either assigns an array or returns early.
			int[] activeSegments = null;
			
			switch (ch) {
				// A single dot, bottom-aligned and centred horizontally, with a diameter of 60% of
				// the cell width. For a 20-wide cell, the diameter is 12 and the left edge is at
				// left+4, so the centre is at left+10. No dimmed segments are drawn behind it.
				case '.': {
					double medotFullSize = controlBounds.Width * 0.60;
					double medotX = controlBounds.Left + controlBounds.Width * 0.2;
					// Opacity is pushed before drawing and popped in finally, so the drawing
					// context's stack stays balanced even if drawing fails.
					dc.PushOpacity(LedOpacity);
					try {
						EllipseGeometry geometry = new EllipseGeometry(new Rect(medotX, controlBounds.Bottom - medotFullSize, 
							medotFullSize, medotFullSize));
						dc.DrawGeometry(Foreground, null, geometry);
					}
					finally {
						dc.Pop();
					}
					return;
				}
				// Two dots of the same size as '.', centred at one quarter and three quarters of
				// the height. For a 20 by 40 cell, the diameter is 12, and the rectangles start at
				// top+4 and top+24.
				case ':': {
					double dotFullSize = controlBounds.Width * 0.60;
					double dotX = controlBounds.Left + controlBounds.Width * 0.2;
					dc.PushOpacity(LedOpacity);
					try {
						EllipseGeometry geometry = new EllipseGeometry(new Rect(dotX, controlBounds.Top + controlBounds.Height / 4d - dotFullSize / 2, 
							dotFullSize, dotFullSize));
						dc.DrawGeometry(Foreground, null, geometry);

						geometry = new EllipseGeometry(new Rect(dotX, controlBounds.Top + controlBounds.Height * 0.75 - dotFullSize / 2, 
							dotFullSize, dotFullSize));
						dc.DrawGeometry(Foreground, null, geometry);
					}
					finally {
						dc.Pop();
					}
					return;
				}
				// An empty set leaves only the dimmed background segments visible.
				case ' ':
					activeSegments = new int[] {};
					break;
				// The slash plus two four-lozenge rings: 14 to 17 at the top-left and 18 to 21 at
				// the bottom-right.
				case '%':
					activeSegments = new int[] { 8, 14, 15, 16, 17, 18, 19, 20, 21 };
					break;
				case '*':
					activeSegments = new int[] { 8, 9 };
					break;
				// Segments 10 and 11 both meet at the centre point.
				case '+':
					activeSegments = new int[] { 10, 11 };
					break;
				case '-':
					activeSegments = new int[] {11};
					break;
				case '/':
					activeSegments = new int[] { 8 };
					break;
				// The raised and lowered copies of the horizontal bar.
				case '=':
					activeSegments = new int[] { 12, 13 };
					break;
				case '\\':
					activeSegments = new int[] { 9 };
					break;
				// Digits use only segments 1 to 7: 1 top, 2 upper-left, 3 upper-right, 4
				// lower-left, 5 lower-right, 6 bottom, 7 middle. The order inside each array
				// affects only painting order, not the result.
				case '0':
					activeSegments = new int[] { 1, 2, 4, 6, 3, 5 };
					break;
				case '1':
					{
						activeSegments = new int[] { 3, 5 };
					} break;
				case '2':
					activeSegments = new int[] { 1, 3, 7, 4, 6 };
					break;
				case '3':
					activeSegments = new int[] { 1, 3, 7, 5, 6 };
					break;
				case '4':
					activeSegments = new int[] { 2, 7, 3, 5 };
					break;
				case '5':
					activeSegments = new int[] { 1, 2, 7, 5, 6 };
					break;
				case '6':
					activeSegments = new int[] { 1, 2, 7, 4, 5, 6 };
					break;
				case '7':
					activeSegments = new int[] { 1, 3, 5 };
					break;
				case '8':
					activeSegments = new int[] { 1, 2, 3, 4, 5, 6, 7 };
					break;
				case '9':
					activeSegments = new int[] { 1, 2, 3, 7, 5, 6 };
					break;
				// Letters are approximated with the same seven segments. Several letters share one
				// pattern for both cases, and some share a pattern with a digit or another letter.
				case 'A':
				case 'a':
					activeSegments = new int[] { 1, 2, 3, 4, 5, 7 };
					break;
				case 'B':
				case 'b':
					activeSegments = new int[] { 2, 4, 6, 5, 7 };
					break;
				case 'C':
					activeSegments = new int[] { 1, 2, 4, 6 };
					break;
				case 'c':
					activeSegments = new int[] { 7, 4, 6 };
					break;
				case 'D':
				case 'd':
					activeSegments = new int[] { 3, 5, 6, 4, 7 };
					break;
				case 'E':
				case 'e':
					activeSegments = new int[] { 1, 2, 4, 6, 7 };
					break;
				case 'F':
				case 'f':
					activeSegments = new int[] { 1, 2, 4, 7 };
					break;
				case 'G':
				case 'g':
					activeSegments = new int[] { 1, 2, 4, 6, 5 };
					break;
				case 'H':
					activeSegments = new int[] { 2, 4, 3, 5, 7 };
					break;
				case 'h':
					activeSegments = new int[] { 2, 4, 5, 7 };
					break;
				case 'I':
					activeSegments = new int[] { 3, 5 };
					break;
				case 'i':
					activeSegments = new int[] { 5 };
					break;
				case 'J':
				case 'j':
					activeSegments = new int[] { 3, 5, 6, 4 };
					break;
				case 'K':
				case 'k':
					activeSegments = new int[] { 2, 4, 7, 6 };
					break;
				case 'L':
					activeSegments = new int[] { 2, 4, 6 };
					break;
				case 'l':
					activeSegments = new int[] { 2, 4 };
					break;
				case 'M':
				case 'm':
					activeSegments = new int[] { 1, 2, 4, 3, 5 };
					break;
				case 'N':
				case 'n':
					activeSegments = new int[] { 4, 7, 5 };
					break;
				case 'O':
					activeSegments = new int[] { 1, 2, 4, 6, 3, 5 };
					break;
				case 'o':
					activeSegments = new int[] { 4, 5, 6, 7 };
					break;
				case 'P':
				case 'p':
					activeSegments = new int[] { 1, 2, 4, 7, 3 };
					break;
				case 'Q':
				case 'q':
					activeSegments = new int[] { 1, 2, 7, 3, 5 };
					break;
				case 'R':
				case 'r':
					activeSegments = new int[] { 7, 4 };
					break;
				case 'S':
				case 's':
					activeSegments = new int[] { 1, 2, 7, 5, 6 };
					break;
				case 'T':
					activeSegments = new int[] { 1, 3, 5 };
					break;
				case 't':
					activeSegments = new int[] { 3, 5, 7 };
					break;
				case 'U':
				case 'u':
					activeSegments = new int[] { 4, 6, 5, 2, 3 };
					break;
				case 'V':
				case 'v':
					activeSegments = new int[] { 4, 6, 5 };
					break;
				case 'W':
				case 'w':
					activeSegments = new int[] { 4, 6, 5 };
					break;
				case 'X':
				case 'x':
					activeSegments = new int[] { 8, 9 };
					break;
				case 'Y':
				case 'y':
					activeSegments = new int[] { 2, 7, 3, 5, 6 };
					break;
				case 'Z':
				case 'z':
					activeSegments = new int[] { 1, 3, 7, 4, 6 };
					break;
				// Any character not listed is shown as the middle bar alone.
				default:
					activeSegments = new int[] { 7 };
					break;
			}

			// All seven classic segments are painted dimmed first, so unlit segments stay faintly
			// visible. Segments 8 to 21 are never dimmed and appear only when lit.
			for (int index = 1; index <= 7; index++)
				DrawSegment(dc, controlBounds, DimmedBrush, index);

			// Lit segments are drawn after the dimmed pass so they cover it. The same
			// push-and-pop-in-finally pattern keeps the opacity stack balanced.
			dc.PushOpacity(LedOpacity);
			try {
				foreach (int segmentNumber in activeSegments)
					DrawSegment(dc, controlBounds, Foreground, segmentNumber);
			}
			finally {
				dc.Pop();
			}
		}
		#endregion Override Methods
	}
}
