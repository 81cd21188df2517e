/*
 * Abstract base for every printable block, which lays out in two passes. SizeData runs first: it
 * walks y down the page and calls StartNewPage to decide breaks, recording StartsNewPage, NextY
 * and SectionPageNumber. Print runs after and uses ShouldPrint with a shared continueAt token to
 * defer a section that starts a new page and resume it on a later call. Options, margins, page
 * bounds and the font cache are static and shared, so Initialise and SetPrintArgs must run before
 * sizing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace FenveZa.Services.Printing.PrintSections
{
    internal abstract class PrintSection
    {
        #region Private Variables

        /// <summary>
        /// Shared by all sections; cached fonts are owned here and disposed by Initialise.
        /// </summary>
        private static ArrayList _fonts;
        private static ArrayList _printSections;

        internal enum HorizontalAlignment
        {
            Left,
            Centre,
            Right
        };
        protected int _uniqueItemNumber = -200;
        #endregion

        #region Internal Methods
        public abstract float GetHeight(System.Drawing.Graphics g);

        protected PrintSection()
        {
            if (_printSections == null)
            {
                _printSections = new ArrayList();
            }
        }

        public abstract void SizeData(ref int y, Graphics g, ref int pageNumber);

        public abstract void Print(ref int y, Graphics g, ref int pageNumber,
            ref object continueAt);

        /// <summary>
        /// Finds a cached font by size (base FontSize plus sizeDifference) and style, creating and
        /// caching one on a miss; with a base of 10, CreateFont(3, Bold) returns one 13-point bold
        /// font shared by every caller. Family is not compared, which holds because _printOptions
        /// is only reassigned in Initialise, which also empties the cache. Callers must not dispose
        /// the result.
        /// </summary>
        public Font CreateFont(int sizeDifference, FontStyle style)
        {
            if (_fonts == null)
            {
                _fonts = new ArrayList();
            }

            // Let's see if we have it first
            foreach (Font f in _fonts)
            {
                if (f.Size == _printOptions.FontSize + sizeDifference && f.Style == style)
                {
                    return f;
                }
            }

            // We need to create it
            var newFont = new Font(_printOptions.FontFamily, _printOptions.FontSize + sizeDifference, style);
            _fonts.Add(newFont);
            return newFont;
        }

        /// <summary>
        /// Half a line space below the top margin, e.g. 105 for a top margin of 100.
        /// </summary>
        public float NewPageOffset
        {
            get { return (SingleLineSpace / 2) + _margins.Top; }
        }

        public float BottomPageOffset
        {
            get { return SingleLineSpace / 2; }
        }

        public float SingleLineSpace
        {
            get { return 10; }
        }

        /// <summary>
        /// Shifts the rectangle right to centre or right-align the measured text; Left, or text at
        /// least as wide as the box, returns it unchanged. In a 200-wide box with 80-wide text,
        /// Centre moves it by 60 and Right by 120. RectangleF is a struct, so the caller's
        /// rectangle is not changed.
        /// </summary>
        internal static RectangleF Justify(Graphics g, string str, HorizontalAlignment align,
            RectangleF inRect, Font f)
        {
            SizeF size = g.MeasureString(str, f);

            if (align == HorizontalAlignment.Centre)
            {
                if (size.Width < inRect.Width)
                {
                    inRect.Offset((inRect.Width - size.Width) / 2, 0);
                }
            }
            else if (align == HorizontalAlignment.Right)
            {
                if (size.Width < inRect.Width)
                {
                    inRect.Offset(inRect.Width - size.Width, 0);
                }
            }

            return inRect;
        }

        public SizeF MeasureString(Graphics g, string str, Font font, float maxWidth)
        {
            // Text wraps at maxWidth, and the 1000 height bounds the layout area used for
            // measuring.
            return g.MeasureString(str, font,
                new SizeF(maxWidth, 1000));
        }

        public SizeF MeasureString(Graphics g, string s, Font f)
        {
            return MeasureString(g, s, f, _margins.Width);
        }

        public static void Initialise(PrintOptions printOptions)
        {
            // Cached fonts are disposed and dropped, so CreateFont rebuilds them from the new
            // options.
            _printOptions = printOptions;

            if (_fonts != null)
            {
                foreach (Font f in _fonts)
                {
                    f.Dispose();
                }

                _fonts.Clear();
            }

            if (_printSections != null)
            {
                _printSections.Clear();
            }
        }

        // Used by a PrintChapter when created, or by a List of PrintSections
        public int NextY { get; set; }

        int _pageNumber = 1;

        public int SectionPageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        public bool StartsNewPage { get; set; }

        /// <summary>
        /// lastYTouched is where the section would end if placed at y. If that plus
        /// BottomPageOffset passes the bottom margin, the section moves to a new page and y becomes
        /// NewPageOffset plus its height. For example, with y 1000, height 80, bottom 1050 and
        /// NewPageOffset 105, 1085 exceeds 1050, so y and NextY become 185.
        /// </summary>
        public void StartNewPage(int lastYTouched,
            ref int y, ref int pageNumber)
        {
            if (lastYTouched + BottomPageOffset > _margins.Bottom)
            {
                StartsNewPage = true;
                pageNumber++;
                NextY = lastYTouched - y + (int) NewPageOffset;
                y = NextY;
            }
            else
            {
                y = lastYTouched;
                NextY = y;
            }

            SectionPageNumber = pageNumber;
        }

        /// <summary>
        /// Until this runs, margins and bounds are empty rectangles, so every wrap width is zero.
        /// </summary>
        public static void SetPrintArgs(Rectangle margins, Rectangle pageBounds)
        {
            _margins = margins;
            _pageBounds = pageBounds;
        }

        protected static PrintOptions _printOptions = new PrintOptions();

        static Rectangle _margins = new Rectangle();
        static Rectangle _pageBounds = new Rectangle();

        public static Rectangle PrintMargins
        {
            get { return _margins; }
        }

        public static Rectangle PageBounds
        {
            get { return _pageBounds; }
        }

        /// <summary>
        /// With no token, a section flagged StartsNewPage stores itself as the token, resets y to
        /// NewPageOffset and declines to draw; a later call carrying this section as the token
        /// clears it and draws. Any other non-null token means another section holds the resume
        /// point, so this one stays silent. pageNumber is always replaced with the page chosen
        /// during sizing.
        /// </summary>
        public bool ShouldPrint(ref int pageNumber, ref object continueAt,
            ref int y)
        {
            pageNumber = SectionPageNumber;
            var shouldPrint = true;

            if (continueAt == null)
            {
                if (StartsNewPage)
                {
                    continueAt = this;
                    y = (int) NewPageOffset;
                    shouldPrint = false;
                }
            }
            else if (continueAt == this)
            {
                continueAt = null;
            }
            else
            {
                shouldPrint = false;
            }

            return shouldPrint;
        }

        #endregion

        #region Internal Properties

        public Font BasicFont
        {
            get { return CreateFont(0, FontStyle.Regular); }
        }

        public int ItemNumber
        {
            get { return _uniqueItemNumber; }
            set { _uniqueItemNumber = value; }
        }

        #endregion

        #region Group of PrintSections

        /// <summary>
        /// Sizes the elements in list order, threading y and pageNumber through, so each starts
        /// where the previous one ended.
        /// </summary>
        public void SizeDataMultipleElements(ArrayList elements, 
            ref int y, Graphics g, ref int pageNumber)
        {
            foreach (PrintSection section in elements)
            {
                section.SizeData(ref y, g, ref pageNumber);
            }
        }

        // System sometimes passes in continueAt = continueAt,
        // so we cannot set it directly
        public void PrintMultipleElements(ArrayList elements, 
            ref int y, Graphics g, ref int pageNumber, ref object continueAt)
        {
            var newContinueAt = continueAt;
            foreach (PrintSection section in elements)
            {
                section.Print(ref y, g, ref pageNumber, ref newContinueAt);

                // Stops at the first element that sets a new non-null token, leaving the rest for
                // the call that resumes there. Elements before a matching token are skipped by
                // ShouldPrint, and the match clears it, so later elements print normally.
                if (newContinueAt != null && newContinueAt != continueAt)
                {
                    break;
                }
            }

            continueAt = newContinueAt;
        }

        #endregion
    }
}
