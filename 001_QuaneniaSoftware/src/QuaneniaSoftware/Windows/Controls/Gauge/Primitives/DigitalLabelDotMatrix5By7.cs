/*
 * Draws one character as a grid of five columns by seven rows of dots on a WPF DrawingContext.
 * DrawCharacter takes the character through a large switch that fills a local grid with cell
 * codes: unlit, lit, end of row, or end of character. It then makes two passes over the grid. The
 * first paints all 35 positions with DimmedBrush at full opacity. The second runs under a pushed
 * LedOpacity and repaints only the lit positions with Foreground; the two end codes let it skip
 * the rest of a row or of the glyph. DrawDot turns each column and row pair into a dot rectangle
 * inside the character's rect, with the dot shape given to the constructor.
 */
using System.Windows;
using System.Windows.Media;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Glyph renderer whose only instance state is the dot shape. Each DrawCharacter call builds
	/// its grid from scratch, so no glyph data is kept between calls, and one instance can draw any
	/// sequence of characters in turn.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
	internal class DigitalLabelDotMatrix5by7 : DigitalLabelBase
	{
		// A lit dot.
		private const int CellLit = 1;
		// No further lit dots in the character.
		private const int CellEndOfCharacter = 2;
		// No further lit dots in the current row.
		private const int CellEndOfRow = 3;

		/// <summary>
		/// Dot shape chosen at construction and passed to every DrawDot call. It is assigned only
		/// in the constructor in this class. Circle gives rounded dots; any other value gives
		/// square-cornered dots, because DrawDot tests only for Circle.
		/// </summary>
		private DotMatrixShapeType dotMatrixShape;
		
		/// <summary>
		/// Only code in the same assembly can create this renderer, and each instance is fixed to
		/// one dot shape.
		/// </summary>
		internal DigitalLabelDotMatrix5by7(DotMatrixShapeType shape)
		{
			this.dotMatrixShape = shape;
		}

		/// <summary>
		/// Paints one dot for column x (0 to 4) and row y (0 to 6) inside the character rect. It is
		/// static and keeps no state, so the geometry is recomputed on every call: 35 times for the
		/// dimmed pass plus once for each lit cell. Both passes call it with identical arguments
		/// apart from the brush, so a lit dot lands exactly on top of its dimmed dot.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		private static void DrawDot(DrawingContext drawingContext, Rect rect, Brush brush, int x, int y, DotMatrixShapeType shape)
		{
			// Each dot fills 90% of its cell in each direction. For a 50 by 70 rect a cell is 10
			// by 10, so the dot is 9 by 9.
			double dotWidth   = rect.Width / 5d * 0.9d;
			double dotHeight  = rect.Height / 7d * 0.9d;

			// The step from one dot to the next is one whole cell, so five columns span exactly
			// rect.Width and seven rows span exactly rect.Height.
			double spacingX   = rect.Width / 5d;
			double spacingY   = rect.Height / 7d;

			// The margin is 5% of a cell, half of the 10% left over by the dot. That centres the
			// dot in its cell (5% + 90% + 5% = 100%) and leaves a gap of 10% of a cell between
			// neighbouring dots, so dots never overlap.
			double marginX    = rect.Width / 5d * 0.05d;
			double marginY    = rect.Height / 7d * 0.05d;

			// Worked example with Left 100, Top 0, Width 50 and Height 70: column 4, row 6 gives
			// left 100 + 0.5 + 40 = 140.5 and top 0 + 0.5 + 60 = 60.5. The 9 by 9 dot then ends at
			// 149.5 and 69.5, inside the rect's right edge of 150 and bottom edge of 70. Y grows
			// downward in WPF, so row 0 is the top row.
			Rect dotRect = new Rect(rect.Left + marginX + spacingX * x, 
									rect.Top  + marginY + spacingY * y,
									dotWidth, 
									dotHeight);
		
			// Zero corner radii make DrawRoundedRectangle draw a plain rectangle. That is the
			// result for every shape value except Circle.
			double radiusX = 0d;
			double radiusY = 0d;

			// Half the dot's width and height as radii round the rectangle fully into an ellipse.
			// It is a circle only when the cell is square. A 50 by 70 rect gives 9 by 9 dots with
			// radius 4.5, a circle; a 50 by 140 rect gives 9 by 18 dots, an upright ellipse.
			if (shape == DotMatrixShapeType.Circle)
			{
				radiusX = dotWidth / 2d;
				radiusY = dotHeight / 2d;
			}

			// A null pen means the dot gets a fill only, with no outline, so its painted size is
			// exactly dotRect.
			drawingContext.DrawRoundedRectangle(brush, null, dotRect, radiusX, radiusY);
		}

		/// <summary>
		/// Returns false for every character, so this renderer never reports any character as a
		/// separator, whatever DrawCharacter can draw for it.
		/// </summary>
		protected override bool IsSeparator(char character)
		{
			return false;
		}

		/// <summary>
		/// Draws one character into rect. The grid is indexed data[column, row], column first,
		/// matching DrawDot's x and y. Rule for editing glyphs: an end-of-row code must sit to the
		/// right of every lit cell in its row, and an end-of-character code must come after every
		/// lit cell of the glyph in top-to-bottom, left-to-right order. The lit pass stops at these
		/// codes, so a lit cell placed after one would never be painted.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		[SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional")]
		protected override void DrawCharacter(DrawingContext drawingContext, Rect rect, char character)
		{
			// A new array starts all zero, and zero means unlit, so each case only sets the cells
			// it needs. A fresh grid per call means no cell from a previous character can leak
			// into this one.
			int[,] data = new int[5, 7];

			// Matching is on the exact char value and is case sensitive: 'A' and 'a' have separate
			// glyphs. Any character without a case falls to default and keeps an all-zero grid.
			// The order of assignments inside a case does not matter; only the final grid is read.
			switch (character)
			{
				// Space sets no cells. Only the dimmed dots appear, and the lit pass scans all 35
				// cells without drawing anything.
				case ' ':
					break;
				// Trace: rows 0 to 3 each paint column 2, then meet end-of-row at column 3 and
				// skip column 4. Rows 4 and 5 are all zero and are scanned through all five cells.
				// Row 6 paints column 2, then ends the whole glyph at column 3.
				case '!':
					data[2, 0] = CellLit;
					data[3, 0] = CellEndOfRow;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[2, 3] = CellLit;
					data[3, 3] = CellEndOfRow;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				// End-of-character at column 4 of row 2 follows the last lit cell, column 3 of row
				// 2. Rows 3 to 6 are never scanned.
				case '"':
					data[1, 0] = CellLit;
					data[3, 0] = CellLit;
					data[1, 1] = CellLit;
					data[3, 1] = CellLit;
					data[1, 2] = CellLit;
					data[3, 2] = CellLit;
					data[4, 2] = CellEndOfCharacter;
					break;
				// The only code here is end-of-character in the grid's last cell, column 4 of row
				// 6, where the scan would end anyway. It saves no work, and removing it would not
				// change the output.
				case '#':
					data[1, 0] = CellLit;
					data[3, 0] = CellLit;
					data[1, 1] = CellLit;
					data[3, 1] = CellLit;
					data[0, 2] = CellLit;
					data[1, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellLit;
					data[4, 2] = CellLit;
					data[1, 3] = CellLit;
					data[3, 3] = CellLit;
					data[0, 4] = CellLit;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellLit;
					data[4, 4] = CellLit;
					data[1, 5] = CellLit;
					data[3, 5] = CellLit;
					data[1, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case '$':
					data[2, 0] = CellLit;
					data[3, 0] = CellEndOfRow;
					data[1, 1] = CellLit;
					data[2, 1] = CellLit;
					data[3, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[2, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[1, 5] = CellLit;
					data[2, 5] = CellLit;
					data[3, 5] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				// No end-of-character code, so rows 5 and 6 are scanned to the last column. Rows
				// 0, 3 and 4 stop early through end-of-row codes placed just right of their last
				// lit cell.
				case '%':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellEndOfRow;
					data[0, 1] = CellLit;
					data[1, 1] = CellLit;
					data[4, 1] = CellLit;
					data[3, 2] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[2, 4] = CellEndOfRow;
					data[0, 5] = CellLit;
					data[3, 5] = CellLit;
					data[4, 5] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case '&':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellEndOfRow;
					data[0, 1] = CellLit;
					data[3, 1] = CellLit;
					data[0, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[1, 3] = CellLit;
					data[2, 3] = CellEndOfRow;
					data[0, 4] = CellLit;
					data[2, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[3, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				// End-of-character at column 3 of row 2 stops the scan after the third lit cell.
				// Rows 3 to 6 are never visited.
				case '\'':
					data[2, 0] = CellLit;
					data[3, 0] = CellEndOfRow;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfCharacter;
					break;
				case '(':
					data[3, 0] = CellLit;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[1, 2] = CellLit;
					data[2, 2] = CellEndOfRow;
					data[1, 3] = CellLit;
					data[2, 3] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[2, 4] = CellEndOfRow;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfRow;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case ')':
					data[1, 0] = CellLit;
					data[2, 0] = CellEndOfRow;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[3, 2] = CellLit;
					data[3, 3] = CellLit;
					data[3, 4] = CellLit;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfRow;
					data[1, 6] = CellLit;
					data[2, 6] = CellEndOfCharacter;
					break;
				case '*':
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[0, 2] = CellLit;
					data[2, 2] = CellLit;
					data[4, 2] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[0, 4] = CellLit;
					data[2, 4] = CellLit;
					data[4, 4] = CellLit;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfCharacter;
					break;
				case '+':
					// End-of-row in column 0 of row 0 skips the empty top row at its first cell.
					// The same code in column 0 is how several glyphs below skip blank leading
					// rows.
					data[0, 0] = CellEndOfRow;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[0, 3] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[4, 3] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfCharacter;
					break;
				// Rows 0 to 3 are empty, and each is cut off at its first cell. The scan then
				// paints two cells of row 4, one of row 5 and one of row 6 before
				// end-of-character.
				case ',':
					data[0, 0] = CellEndOfRow;
					data[0, 1] = CellEndOfRow;
					data[0, 2] = CellEndOfRow;
					data[0, 3] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[3, 5] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				// Rows 0 to 3 are skipped at column 0. Row 4 paints all five columns. With no
				// end-of-character code, rows 5 and 6 are still scanned in full and draw nothing.
				case '-':
					data[0, 0] = CellEndOfRow;
					data[0, 1] = CellEndOfRow;
					data[0, 2] = CellEndOfRow;
					data[0, 3] = CellEndOfRow;
					data[0, 4] = CellLit;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellLit;
					data[4, 4] = CellLit;
					break;
				// Rows 0 to 4 are skipped at column 0. Columns 1 and 2 are then painted in rows 5
				// and 6, and end-of-character in row 6 ends the glyph.
				case '.':
					data[0, 0] = CellEndOfRow;
					data[0, 1] = CellEndOfRow;
					data[0, 2] = CellEndOfRow;
					data[0, 3] = CellEndOfRow;
					data[0, 4] = CellEndOfRow;
					data[1, 5] = CellLit;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfRow;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				// Only row 0 is skipped early. Rows 1 and 2 have no code and are scanned in full.
				// End-of-character at column 1 of row 5 means row 6 is never visited.
				case '/':
					data[0, 0] = CellEndOfRow;
					data[4, 1] = CellLit;
					data[3, 2] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[2, 4] = CellEndOfRow;
					data[0, 5] = CellLit;
					data[1, 5] = CellEndOfCharacter;
					break;
				// As with '#', end-of-character here sits in the final cell and changes nothing.
				// All seven rows are scanned to column 4.
				case '0':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[3, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[2, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[1, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case '1':
					data[2, 0] = CellLit;
					data[3, 0] = CellEndOfRow;
					data[1, 1] = CellLit;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[2, 3] = CellLit;
					data[3, 3] = CellEndOfRow;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfRow;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				// No end codes in rows 0 to 3 or in row 6, so those rows are scanned across all
				// five columns. Rows 4 and 5 stop right after their single lit cell.
				case '2':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[4, 2] = CellLit;
					data[3, 3] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[1, 5] = CellLit;
					data[2, 5] = CellEndOfRow;
					data[0, 6] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case '3':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[4, 0] = CellLit;
					data[3, 1] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[3, 3] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case '4':
					data[3, 0] = CellLit;
					data[2, 1] = CellLit;
					data[3, 1] = CellLit;
					data[1, 2] = CellLit;
					data[3, 2] = CellLit;
					data[0, 3] = CellLit;
					data[3, 3] = CellLit;
					data[0, 4] = CellLit;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellLit;
					data[4, 4] = CellLit;
					data[3, 5] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case '5':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[1, 1] = CellEndOfRow;
					data[0, 2] = CellLit;
					data[1, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellLit;
					data[4, 3] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case '6':
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[1, 1] = CellLit;
					data[2, 1] = CellEndOfRow;
					data[0, 2] = CellLit;
					data[1, 2] = CellEndOfRow;
					data[0, 3] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[0, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case '7':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[4, 0] = CellLit;
					data[4, 1] = CellLit;
					data[3, 2] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[2, 4] = CellEndOfRow;
					data[1, 5] = CellLit;
					data[2, 5] = CellEndOfRow;
					data[1, 6] = CellLit;
					data[2, 6] = CellEndOfCharacter;
					break;
				case '8':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[0, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case '9':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[4, 3] = CellLit;
					data[4, 4] = CellLit;
					data[3, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				// Row 0 stops at column 0. Row 3 has no code and is scanned in full. In row 4,
				// end-of-row sits at column 4, two cells past the last lit cell at column 2. That
				// is allowed, because column 3 is zero and is just passed over. The glyph ends at
				// column 3 of row 5, so row 6 is never scanned.
				case ':':
					data[0, 0] = CellEndOfRow;
					data[1, 1] = CellLit;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[1, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[4, 4] = CellEndOfRow;
					data[1, 5] = CellLit;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfCharacter;
					break;
				case ';':
					data[0, 0] = CellEndOfRow;
					data[1, 1] = CellLit;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[1, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[0, 3] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfRow;
					data[1, 6] = CellLit;
					data[2, 6] = CellEndOfCharacter;
					break;
				case '<':
					data[3, 0] = CellLit;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[1, 2] = CellLit;
					data[2, 2] = CellEndOfRow;
					data[0, 3] = CellLit;
					data[1, 3] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[2, 4] = CellEndOfRow;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfRow;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				// Rows 0, 1 and 3 are skipped at column 0, while rows 2 and 4 paint all five
				// columns. End-of-character at column 0 of row 5 ends the glyph, so rows 5 and 6
				// draw nothing.
				case '=':
					data[0, 0] = CellEndOfRow;
					data[0, 1] = CellEndOfRow;
					data[0, 2] = CellLit;
					data[1, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellEndOfRow;
					data[0, 4] = CellLit;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellEndOfCharacter;
					break;
				case '>':
					data[1, 0] = CellLit;
					data[2, 0] = CellEndOfRow;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[3, 2] = CellLit;
					data[4, 3] = CellLit;
					data[3, 4] = CellLit;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfRow;
					data[1, 6] = CellLit;
					data[2, 6] = CellEndOfCharacter;
					break;
				// End-of-row at column 0 of row 5 skips that empty row entirely. The scan then
				// resumes in row 6 for the final lit cell.
				case '?':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[4, 2] = CellLit;
					data[3, 3] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[0, 5] = CellEndOfRow;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				case '@':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[4, 2] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[2, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[2, 5] = CellLit;
					data[4, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				// Cells are assigned column by column here rather than row by row. This does not
				// affect drawing, because the lit pass always reads the finished grid row by row.
				// With no end codes, all 35 cells are scanned.
				case 'A':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[0, 2] = CellLit;
					data[0, 3] = CellLit;
					data[0, 6] = CellLit;
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 6] = CellLit;
					data[4, 5] = CellLit;
					data[4, 4] = CellLit;
					data[4, 3] = CellLit;
					data[4, 2] = CellLit;
					data[4, 1] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					break;
				case 'B':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[0, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[0, 6] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case 'C':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[1, 2] = CellEndOfRow;
					data[0, 3] = CellLit;
					data[1, 3] = CellEndOfRow;
					data[0, 4] = CellLit;
					data[1, 4] = CellEndOfRow;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case 'D':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellEndOfRow;
					data[0, 1] = CellLit;
					data[3, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[3, 5] = CellLit;
					data[0, 6] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				case 'E':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[1, 1] = CellEndOfRow;
					data[0, 2] = CellLit;
					data[1, 2] = CellEndOfRow;
					data[0, 3] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[1, 5] = CellEndOfRow;
					data[0, 6] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'F':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[1, 1] = CellEndOfRow;
					data[0, 2] = CellLit;
					data[1, 2] = CellEndOfRow;
					data[0, 3] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[0, 4] = CellLit;
					data[1, 4] = CellEndOfRow;
					data[0, 5] = CellLit;
					data[1, 5] = CellEndOfRow;
					data[0, 6] = CellLit;
					data[1, 6] = CellEndOfCharacter;
					break;
				case 'G':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[1, 2] = CellEndOfRow;
					data[0, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'H':
					data[0, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[0, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'I':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[2, 3] = CellLit;
					data[3, 3] = CellEndOfRow;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfRow;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case 'J':
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[4, 0] = CellLit;
					data[3, 1] = CellLit;
					data[3, 2] = CellLit;
					data[3, 3] = CellLit;
					data[3, 4] = CellLit;
					data[0, 5] = CellLit;
					data[3, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				case 'K':
					data[0, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[3, 1] = CellLit;
					data[0, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[0, 3] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellEndOfRow;
					data[0, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[0, 5] = CellLit;
					data[3, 5] = CellLit;
					data[0, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'L':
					data[0, 0] = CellLit;
					data[1, 0] = CellEndOfRow;
					data[0, 1] = CellLit;
					data[1, 1] = CellEndOfRow;
					data[0, 2] = CellLit;
					data[1, 2] = CellEndOfRow;
					data[0, 3] = CellLit;
					data[1, 3] = CellEndOfRow;
					data[0, 4] = CellLit;
					data[1, 4] = CellEndOfRow;
					data[0, 5] = CellLit;
					data[1, 5] = CellEndOfRow;
					data[0, 6] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'M':
					data[0, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[1, 1] = CellLit;
					data[3, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[2, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[2, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[0, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'N':
					data[0, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[1, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[2, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[3, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[0, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'O':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case 'P':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[0, 4] = CellLit;
					data[1, 4] = CellEndOfRow;
					data[0, 5] = CellLit;
					data[1, 5] = CellEndOfRow;
					data[0, 6] = CellLit;
					data[1, 6] = CellEndOfCharacter;
					break;
				case 'Q':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[2, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[3, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'R':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[0, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[0, 5] = CellLit;
					data[3, 5] = CellLit;
					data[0, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'S':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[1, 1] = CellEndOfRow;
					data[0, 2] = CellLit;
					data[1, 2] = CellEndOfRow;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[4, 4] = CellLit;
					data[4, 5] = CellLit;
					data[0, 6] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case 'T':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[4, 0] = CellLit;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[2, 3] = CellLit;
					data[3, 3] = CellEndOfRow;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfRow;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				case 'U':
					data[0, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case 'V':
					data[0, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[4, 4] = CellLit;
					data[1, 5] = CellLit;
					data[3, 5] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				case 'W':
					data[0, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellLit;
					data[2, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellLit;
					data[2, 4] = CellLit;
					data[4, 4] = CellLit;
					data[0, 5] = CellLit;
					data[2, 5] = CellLit;
					data[4, 5] = CellLit;
					data[1, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				case 'X':
					data[0, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[1, 2] = CellLit;
					data[3, 2] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[3, 4] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[0, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'Y':
					data[0, 0] = CellLit;
					data[4, 0] = CellLit;
					data[0, 1] = CellLit;
					data[4, 1] = CellLit;
					data[1, 2] = CellLit;
					data[3, 2] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellEndOfRow;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfRow;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				case 'Z':
					data[0, 0] = CellLit;
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[4, 0] = CellLit;
					data[4, 1] = CellLit;
					data[3, 2] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[2, 4] = CellEndOfRow;
					data[0, 5] = CellLit;
					data[1, 5] = CellEndOfRow;
					data[0, 6] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case '[':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[1, 1] = CellLit;
					data[2, 1] = CellEndOfRow;
					data[1, 2] = CellLit;
					data[2, 2] = CellEndOfRow;
					data[1, 3] = CellLit;
					data[2, 3] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[2, 4] = CellEndOfRow;
					data[1, 5] = CellLit;
					data[2, 5] = CellEndOfRow;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				// Row 0 is skipped at column 0. Rows 4 and 5 have no code and are scanned in full.
				// End-of-character in column 0 of row 6 ends the glyph before any cell of that row
				// is drawn.
				case '\\':
					data[0, 0] = CellEndOfRow;
					data[0, 1] = CellLit;
					data[1, 1] = CellEndOfRow;
					data[1, 2] = CellLit;
					data[2, 2] = CellEndOfRow;
					data[2, 3] = CellLit;
					data[3, 3] = CellEndOfRow;
					data[3, 4] = CellLit;
					data[4, 5] = CellLit;
					data[0, 6] = CellEndOfCharacter;
					break;
				case ']':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[3, 1] = CellLit;
					data[3, 2] = CellLit;
					data[3, 3] = CellLit;
					data[3, 4] = CellLit;
					data[3, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				// End-of-character at column 0 of row 3 stops the scan as soon as row 3 begins, so
				// rows 3 to 6 stay dimmed only.
				case '^':
					data[2, 0] = CellLit;
					data[3, 0] = CellEndOfRow;
					data[1, 1] = CellLit;
					data[3, 1] = CellLit;
					data[0, 2] = CellLit;
					data[4, 2] = CellLit;
					data[0, 3] = CellEndOfCharacter;
					break;
				// Rows 0 to 5 are each cut off at column 0. Row 6 paints all five columns, which
				// is also the end of the scan.
				case '_':
					data[0, 0] = CellEndOfRow;
					data[0, 1] = CellEndOfRow;
					data[0, 2] = CellEndOfRow;
					data[0, 3] = CellEndOfRow;
					data[0, 4] = CellEndOfRow;
					data[0, 5] = CellEndOfRow;
					data[0, 6] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case '`':
					data[1, 0] = CellLit;
					data[2, 0] = CellEndOfRow;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[3, 2] = CellLit;
					data[4, 2] = CellEndOfCharacter;
					break;
				// The lowercase cases 'a' to 'z' set only lit cells and no end codes, so each is
				// scanned through all 35 cells. End codes could be added to them without changing
				// the output, provided they follow the rule stated on DrawCharacter.
				case 'a':
					data[1, 3] = CellLit;
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[3, 5] = CellLit;
					data[4, 4] = CellLit;
					data[4, 5] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'b':
					data[0, 0] = CellLit;
					data[0, 1] = CellLit;
					data[0, 2] = CellLit;
					data[0, 3] = CellLit;
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[0, 6] = CellLit;
					data[4, 4] = CellLit;
					data[4, 5] = CellLit;
					data[3, 6] = CellLit;
					data[2, 6] = CellLit;
					data[1, 6] = CellLit;
					data[2, 3] = CellLit;
					data[1, 3] = CellLit;
					data[3, 3] = CellLit;
					break;
				case 'c':
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					break;
				case 'd':
					data[4, 0] = CellLit;
					data[4, 1] = CellLit;
					data[4, 2] = CellLit;
					data[4, 3] = CellLit;
					data[4, 4] = CellLit;
					data[4, 5] = CellLit;
					data[4, 6] = CellLit;
					data[3, 3] = CellLit;
					data[2, 3] = CellLit;
					data[1, 3] = CellLit;
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					break;
				case 'e':
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellLit;
					data[4, 3] = CellLit;
					data[3, 2] = CellLit;
					data[2, 2] = CellLit;
					data[1, 2] = CellLit;
					data[0, 3] = CellLit;
					data[4, 4] = CellLit;
					break;
				case 'f':
					data[4, 0] = CellLit;
					data[3, 0] = CellLit;
					data[2, 0] = CellLit;
					data[1, 1] = CellLit;
					data[1, 2] = CellLit;
					data[1, 3] = CellLit;
					data[1, 4] = CellLit;
					data[1, 5] = CellLit;
					data[1, 6] = CellLit;
					data[0, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					break;
				case 'g':
					data[4, 3] = CellLit;
					data[4, 5] = CellLit;
					data[3, 6] = CellLit;
					data[2, 6] = CellLit;
					data[1, 6] = CellLit;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellLit;
					data[1, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellLit;
					data[0, 3] = CellLit;
					data[4, 4] = CellLit;
					data[4, 2] = CellLit;
					break;
				case 'h':
					data[0, 0] = CellLit;
					data[0, 1] = CellLit;
					data[0, 2] = CellLit;
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[0, 6] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[4, 4] = CellLit;
					data[4, 5] = CellLit;
					data[4, 6] = CellLit;
					data[0, 3] = CellLit;
					data[1, 3] = CellLit;
					break;
				// Only five cells are lit, all in column 2. With no end codes, the remaining 30
				// cells are still visited and skipped as zero.
				case 'i':
					data[2, 3] = CellLit;
					data[2, 4] = CellLit;
					data[2, 5] = CellLit;
					data[2, 6] = CellLit;
					data[2, 1] = CellLit;
					break;
				case 'j':
					data[3, 3] = CellLit;
					data[3, 4] = CellLit;
					data[3, 5] = CellLit;
					data[2, 6] = CellLit;
					data[1, 6] = CellLit;
					data[0, 5] = CellLit;
					data[3, 1] = CellLit;
					break;
				case 'k':
					data[0, 0] = CellLit;
					data[0, 1] = CellLit;
					data[0, 2] = CellLit;
					data[0, 3] = CellLit;
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[0, 6] = CellLit;
					data[1, 4] = CellLit;
					data[2, 5] = CellLit;
					data[3, 6] = CellLit;
					data[2, 3] = CellLit;
					data[3, 2] = CellLit;
					break;
				case 'l':
					data[2, 0] = CellLit;
					data[2, 1] = CellLit;
					data[2, 2] = CellLit;
					data[2, 3] = CellLit;
					data[2, 4] = CellLit;
					data[2, 5] = CellLit;
					data[2, 6] = CellLit;
					break;
				case 'm':
					data[0, 6] = CellLit;
					data[0, 5] = CellLit;
					data[0, 4] = CellLit;
					data[0, 3] = CellLit;
					data[1, 3] = CellLit;
					data[2, 4] = CellLit;
					data[2, 5] = CellLit;
					data[2, 6] = CellLit;
					data[3, 3] = CellLit;
					data[4, 4] = CellLit;
					data[4, 5] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'n':
					data[0, 3] = CellLit;
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[0, 6] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[4, 4] = CellLit;
					data[4, 5] = CellLit;
					data[4, 6] = CellLit;
					data[1, 4] = CellLit;
					break;
				case 'o':
					data[1, 3] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 5] = CellLit;
					data[4, 4] = CellLit;
					break;
				case 'p':
					data[0, 6] = CellLit;
					data[0, 5] = CellLit;
					data[0, 4] = CellLit;
					data[0, 3] = CellLit;
					data[0, 2] = CellLit;
					data[1, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellLit;
					data[4, 3] = CellLit;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellLit;
					break;
				case 'q':
					data[0, 3] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellLit;
					data[3, 5] = CellLit;
					data[3, 3] = CellLit;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[3, 4] = CellLit;
					data[1, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellLit;
					break;
				case 'r':
					data[0, 3] = CellLit;
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[0, 6] = CellLit;
					data[1, 4] = CellLit;
					data[2, 3] = CellLit;
					data[3, 3] = CellLit;
					break;
				case 's':
					data[2, 2] = CellLit;
					data[1, 2] = CellLit;
					data[0, 3] = CellLit;
					data[1, 4] = CellLit;
					data[2, 4] = CellLit;
					data[2, 6] = CellLit;
					data[1, 6] = CellLit;
					data[3, 5] = CellLit;
					data[3, 2] = CellLit;
					data[0, 6] = CellLit;
					break;
				case 't':
					data[2, 0] = CellLit;
					data[2, 1] = CellLit;
					data[2, 3] = CellLit;
					data[2, 4] = CellLit;
					data[2, 5] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellLit;
					data[4, 2] = CellLit;
					data[1, 2] = CellLit;
					data[0, 2] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'u':
					data[0, 3] = CellLit;
					data[0, 4] = CellLit;
					data[0, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[4, 5] = CellLit;
					data[4, 4] = CellLit;
					data[4, 3] = CellLit;
					data[3, 5] = CellLit;
					data[4, 6] = CellLit;
					break;
				case 'v':
					data[0, 3] = CellLit;
					data[2, 6] = CellLit;
					data[4, 3] = CellLit;
					data[1, 5] = CellLit;
					data[3, 5] = CellLit;
					data[0, 4] = CellLit;
					data[4, 4] = CellLit;
					break;
				case 'w':
					data[0, 3] = CellLit;
					data[0, 4] = CellLit;
					data[1, 6] = CellLit;
					data[2, 4] = CellLit;
					data[3, 6] = CellLit;
					data[4, 4] = CellLit;
					data[4, 3] = CellLit;
					data[0, 5] = CellLit;
					data[4, 5] = CellLit;
					data[2, 5] = CellLit;
					break;
				case 'x':
					data[0, 6] = CellLit;
					data[4, 6] = CellLit;
					data[2, 4] = CellLit;
					data[1, 5] = CellLit;
					data[3, 5] = CellLit;
					data[1, 3] = CellLit;
					data[0, 2] = CellLit;
					data[3, 3] = CellLit;
					data[4, 2] = CellLit;
					break;
				case 'y':
					data[3, 4] = CellLit;
					data[4, 3] = CellLit;
					data[4, 2] = CellLit;
					data[4, 4] = CellLit;
					data[4, 5] = CellLit;
					data[4, 6] = CellLit;
					data[3, 6] = CellLit;
					data[2, 4] = CellLit;
					data[2, 6] = CellLit;
					data[1, 6] = CellLit;
					data[0, 2] = CellLit;
					data[0, 3] = CellLit;
					data[1, 4] = CellLit;
					break;
				case 'z':
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[0, 2] = CellLit;
					data[1, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellLit;
					data[3, 3] = CellLit;
					data[2, 4] = CellLit;
					data[1, 5] = CellLit;
					data[4, 6] = CellLit;
					data[0, 6] = CellLit;
					data[4, 2] = CellLit;
					break;
				case '{':
					data[2, 0] = CellLit;
					data[3, 0] = CellLit;
					data[1, 1] = CellLit;
					data[2, 1] = CellEndOfRow;
					data[1, 2] = CellLit;
					data[2, 2] = CellEndOfRow;
					data[0, 3] = CellLit;
					data[1, 3] = CellEndOfRow;
					data[1, 4] = CellLit;
					data[2, 4] = CellEndOfRow;
					data[1, 5] = CellLit;
					data[2, 5] = CellEndOfRow;
					data[2, 6] = CellLit;
					data[3, 6] = CellLit;
					data[4, 6] = CellEndOfCharacter;
					break;
				// Row 3 is skipped at its first cell, which leaves a break in column 2 between
				// rows 2 and 4. Every other row stops right after column 2.
				case '|':
					data[2, 0] = CellLit;
					data[3, 0] = CellEndOfRow;
					data[2, 1] = CellLit;
					data[3, 1] = CellEndOfRow;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[0, 3] = CellEndOfRow;
					data[2, 4] = CellLit;
					data[3, 4] = CellEndOfRow;
					data[2, 5] = CellLit;
					data[3, 5] = CellEndOfRow;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				case '}':
					data[1, 0] = CellLit;
					data[2, 0] = CellLit;
					data[3, 0] = CellEndOfRow;
					data[3, 1] = CellLit;
					data[3, 2] = CellLit;
					data[4, 3] = CellLit;
					data[3, 4] = CellLit;
					data[3, 5] = CellLit;
					data[1, 6] = CellLit;
					data[2, 6] = CellLit;
					data[3, 6] = CellEndOfCharacter;
					break;
				// Rows 0 and 1 are skipped at column 0. End-of-character at column 0 of row 4
				// means rows 4 to 6 are never scanned.
				case '~':
					data[0, 0] = CellEndOfRow;
					data[0, 1] = CellEndOfRow;
					data[1, 2] = CellLit;
					data[2, 2] = CellLit;
					data[3, 2] = CellEndOfRow;
					data[0, 3] = CellLit;
					data[3, 3] = CellLit;
					data[4, 3] = CellLit;
					data[0, 4] = CellEndOfCharacter;
					break;
				// Any character without a case, including control characters and letters beyond
				// 'z', keeps the zero grid and draws like a space.
				default:
					break;
			}

			// The dimmed pass draws all 35 positions before the opacity push, so LedOpacity does
			// not affect them. They do not overlap, so the loop order is irrelevant here. The grid
			// contents are not consulted in this pass.
			for (int x = 0; x < 5; x++)
				for (int y = 0; y < 7; y++)
					DrawDot(drawingContext, rect, DimmedBrush, x, y, this.dotMatrixShape);

			// LedOpacity applies to everything drawn until the matching Pop, which means only the
			// lit dots. Each lit dot covers its dimmed dot exactly, so at an opacity below 1 the
			// dimmed dot shows through and blends with the foreground.
			drawingContext.PushOpacity(LedOpacity);
			// The finally block pops the opacity even if a draw call throws. That keeps the
			// context's push and pop count balanced for whatever the caller draws next.
			try
			{
				// A plain break leaves only the inner column loop, so this flag carries an
				// end-of-character hit out to the row loop.
				bool isFinished = false;
				for (int y = 0; y < 7; y++)
				{
					// Checked at the start of each row. After end-of-character, no later row is
					// visited.
					if (isFinished)
						break;

					// Columns are scanned left to right inside each row, top to bottom. The end
					// codes depend on this order: end-of-row drops the cells to its right in the
					// same row, and end-of-character drops everything after it.
					for (int x = 0; x < 5; x++)
					{
						// A zero cell matches none of the branches below, so the scan moves on to
						// the next column. Any value other than the three named codes would be
						// passed over the same way.
						int cell = data[x, y];
						if (cell == CellLit)
							DrawDot(drawingContext, rect, Foreground, x, y, this.dotMatrixShape);
						else if (cell == CellEndOfRow)
							break;
						else if (cell == CellEndOfCharacter)
						{
							// The flag is set before the break, so the row loop stops at its next
							// check, before it reads another row.
							isFinished = true;
							break;
						}
					}
				}
			}
			finally
			{
				// Removes the single opacity pushed before the lit pass: one push and one pop per
				// call.
				drawingContext.Pop();
			}
		}
	}
}
