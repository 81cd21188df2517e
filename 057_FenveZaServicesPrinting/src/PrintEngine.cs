/*
 * Lays out a list of print sections into pages, either on a PrintDocument's events or as a PDF
 * built from one EMF+ metafile per page. Both paths run the same sequence: InitialiseForPrint
 * resets the fonts and PrintSection's static state, CountPages does a dry layout pass to get the
 * total for the footer, PrintFirstPage lays out from the top, and PrintSubsequentPage resumes from
 * the _continueAt marker left by the previous page. The fields _mY, _pageNumber and _continueAt
 * carry over between these calls, so the calls must run in that order on one engine.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using C1.C1Pdf;
using FenveZa.Services.Printing.PrintSections;
using FenveZa.Services.Printing.Strings;

namespace FenveZa.Services.Printing
{
    public class PrintOptions
    {
        public PrintOptions()
        {
            FontSize = 6;
            FontFamily = "Arial";
        }
        #region Properties
        public string FontFamily { get; set; }
        public int FontSize { get; set; }
        #endregion

        /// <summary>
        /// Resets only FontFamily; FontSize keeps its last value.
        /// </summary>
        public void Default()
        {
            FontFamily = "Arial";
        }
    }

    public class PrintEngine
    {
        #region Internal methods
        /// <summary>
        /// Returns true whenever it completes; exceptions from layout or saving reach the caller.
        /// </summary>
        internal bool PrintToFile(PrintOptions printOptions, List<PrintSection> sections, string title, string toFile)
        {
            _printOptions = printOptions;
            _headerTitle = title;
            _sections = sections;

            // 827 by 1169 is A4 in hundredths of an inch, and the margins leave 100 on every side
            // (100 + 627 = 727, 827 - 727 = 100; 100 + 969 = 1069, 1169 - 1069 = 100).
            Rectangle pageBounds = new Rectangle(0, 0, 827, 1169);
            Rectangle printMargins = new Rectangle(100, 100, 627, 969);
            // This surface is only for measuring in CountPages; a fresh metafile is started before
            // the first page is drawn, so nothing recorded here reaches the PDF.
            Graphics g = PrepareMetaFileForRecording();
            // PrintMargins and PageBounds are static on PrintSection, and the header, footer and
            // page counting all read this geometry.
            PrintSection.SetPrintArgs(printMargins, pageBounds);
            InitialiseForPrint();

            C1PdfDocument pdfDocument = new C1PdfDocument(PaperKind.A4, false);
            pdfDocument.FontType = FontTypeEnum.Embedded;

            CountPages(g);

            g = PrepareMetaFileForRecording();
            PrintFirstPage(g);
            WriteMetaFileToPDF(pdfDocument, g);
            // The total from CountPages decides how many pages are added, not the return value of
            // PrintSubsequentPage.
            while (pdfDocument.Pages.Count < _totalPages)
            {
                pdfDocument.Pages.Add();
                g = PrepareMetaFileForRecording();
                PrintSubsequentPage(g);
                WriteMetaFileToPDF(pdfDocument, g);
            }

            pdfDocument.Save(toFile);
            return true;
        }

        /// <summary>
        /// A metafile needs a reference device context, so a throwaway bitmap supplies one, and its
        /// HDC is released before its Graphics is disposed. The returned Graphics records into
        /// _metaFile, which WriteMetaFileToPDF reads later.
        /// </summary>
        private Graphics PrepareMetaFileForRecording()
        {
            Bitmap tempBitmap = new Bitmap(100, 100);
            Graphics tempGraphics = Graphics.FromImage(tempBitmap);
            var tempHandle = tempGraphics.GetHdc();
            _metaFile = new Metafile(tempHandle,
                                     new RectangleF(0, 0, 827, 1169),
                                     MetafileFrameUnit.Pixel,
                                     System.Drawing.Imaging.EmfType.EmfPlusOnly);
            tempGraphics.ReleaseHdc(tempHandle);
            tempGraphics.Dispose();
            tempBitmap.Dispose();
            return Graphics.FromImage(_metaFile);
        }

        private void StopMetaFileRecordingMode(Graphics g)
        {
            if (g != null)
            {
                g.Dispose();
            }
        }

        private void DeleteMetaFile()
        {
            _metaFile.Dispose();
        }

        /// <summary>
        /// The recording Graphics is disposed first so the metafile is complete, and the metafile
        /// is disposed only after it has been drawn. The target size is the frame times 0.72 (827 ×
        /// 0.72 = 595.44, 1169 × 0.72 = 841.68), which converts hundredths of an inch to points so
        /// the page fills the PDF page.
        /// </summary>
        private void WriteMetaFileToPDF(C1PdfDocument pdfDocument, Graphics g)
        {
            pdfDocument.ImageQuality = ImageQualityEnum.High;
            StopMetaFileRecordingMode(g);
            pdfDocument.DrawImage(_metaFile, new RectangleF(0, 0, 595.44006f, 841.68f));
            DeleteMetaFile();
        }

        /// <summary>
        /// Only stores state and hooks the events; the layout runs when the document raises them.
        /// </summary>
        internal bool Prepare(PrintDocument printDocument, PrintOptions printOptions, List<PrintSection> sections, string title)
        {
            _printOptions = printOptions;
            _headerTitle = title;
            _sections = sections;
            _printDocument = printDocument;

            printDocument.BeginPrint += OnPrintDocument_BeginPrint;
            printDocument.PrintPage += OnPrintDocument_PrintPage;
            printDocument.EndPrint += OnPrintDocument_EndPrint;

            return true;
        }

        /// <summary>
        /// Needs a prior Prepare, or _printDocument is null. Clearing _sections empties the
        /// caller's own list, because the engine keeps the reference it was given.
        /// </summary>
        public void TidyUp()
        {
            _sections.Clear();
            _printDocument.BeginPrint -= OnPrintDocument_BeginPrint;
            _printDocument.PrintPage -= OnPrintDocument_PrintPage;
            _printDocument.EndPrint -= OnPrintDocument_EndPrint;

            PrintSection.Initialise(_printOptions);
        }
        #endregion

        /// <summary>
        /// The header band runs from the page top to the top margin across the margin width (x 100
        /// to 727, y 0 to 100 for the PDF); the rule is drawn on its bottom edge, with the title
        /// centred in a one-line box ending 3 units above it.
        /// </summary>
        private void PrintHeader(Graphics g)
        {
            RectangleF rect =
                new RectangleF(
                    PrintSection.PrintMargins.Left,
                    PrintSection.PageBounds.Top,
                    PrintSection.PrintMargins.Width,
                    PrintSection.PrintMargins.Top -
                    PrintSection.PageBounds.Top);

            g.DrawLine(Pens.Black, rect.X, rect.Bottom, rect.Right, rect.Bottom);
            float fontHeight = g.MeasureString("*", _headerFont).Height;
            rect = new RectangleF(rect.X, rect.Bottom - fontHeight - 3, rect.Width, fontHeight);
            rect = PrintSection.Justify(g, _headerTitle, PrintSection.HorizontalAlignment.Centre, rect,
                                        _headerFont);
            g.DrawString(_headerTitle, _headerFont, Brushes.Black, rect);
        }

        /// <summary>
        /// The footer band runs from the bottom margin to the page bottom. Text starts 3 units
        /// below the rule; the page text is shifted right by the band width minus its own width so
        /// that it ends at the right margin, and the date and time start at the left.
        /// </summary>
        private void PrintFooter(Graphics g)
        {
            RectangleF rect =
                new RectangleF(
                    PrintSection.PrintMargins.Left,
                    PrintSection.PrintMargins.Bottom,
                    PrintSection.PrintMargins.Width,
                    PrintSection.PageBounds.Bottom -
                    PrintSection.PrintMargins.Bottom);
            g.DrawLine(Pens.Black, rect.X, rect.Y, rect.Right, rect.Y);
            rect.Offset(0, 3);
            rect.Height -= 3;
            string message = string.Format(SR.FooterPageNumber, _pageNumber, _totalPages);

            //Align right
            RectangleF textRect = rect;
            textRect.Offset(rect.Width - g.MeasureString(message, _footerFont).Width, 0);
            g.DrawString(message, _footerFont, Brushes.Black, textRect);
            message = DateTime.Today.ToLongDateString() + " " + DateTime.Now.ToShortTimeString();
            g.DrawString(message, _footerFont, Brushes.Black, rect);
        }

        /// <summary>
        /// SizeData advances _mY and _pageNumber for each section without drawing, and the last
        /// page number becomes _totalPages. A table block that starts below the item's
        /// NewPageOffset is moved to a new page when its caption and rows do not fit; otherwise _mY
        /// is restored.
        /// </summary>
        private void CountPages(Graphics g)
        {
            _mY = PrintSection.PrintMargins.Top;
            _pageNumber = 1;

            var selectedSection = _sections.GetEnumerator();
            while (selectedSection.MoveNext())
            {
                PrintSection item = selectedSection.Current;
                // List enumerators are structs passed by value, so the lookahead MoveNext calls in
                // the helpers move copies, and this loop still visits every section.
                if (IsTableBlock(selectedSection) && _mY > (int)(item.NewPageOffset))
                {
                    int initialTableHeight = _mY;
                    // _mY is the out argument, so the summed height overwrites it directly.
                    if (IsTablePageBreakNeeded(g, selectedSection, out _mY))
                    {
                        item.StartNewPage(_mY, ref _mY, ref _pageNumber);
                    }
                    else
                    {
                        _mY = initialTableHeight;
                    }
                }
                item.SizeData(ref _mY, g, ref _pageNumber);
            }

            _totalPages = _pageNumber;
        }

        /// <summary>
        /// Matches a blank line, then a single text line, then any one section, then a table row.
        /// </summary>
        internal bool IsTableBlock(List<PrintSection>.Enumerator selectedSection)
        {
            return (selectedSection.Current != null &&
                selectedSection.Current.GetType() == typeof(BlankLineSection) &&
                selectedSection.MoveNext() &&
                selectedSection.Current.GetType() == typeof(SingleTextLineSection) &&
                selectedSection.MoveNext() &&
                selectedSection.MoveNext() && selectedSection.Current.GetType() == typeof(TableRowSection));
        }

        /// <summary>
        /// Starting after the blank line, it sums the heights of the next two sections of any type
        /// and then of each following table row, and stops at null or at the first non-row. For
        /// example, a start of 900 plus 20 + 15 + 20 + 20 gives 975; adding a BottomPageOffset of
        /// 100 gives 1075, which is past the PDF margin bottom of 1069, so the result is true.
        /// </summary>
        private bool IsTablePageBreakNeeded(Graphics g, List<PrintSection>.Enumerator sectionEnumerator, out int marginTop)
        {
            marginTop = _mY;

            uint index = 1;
            int minTableHeight = 0;

            while (sectionEnumerator.MoveNext())
            {
                PrintSection section = sectionEnumerator.Current;

                if (section == null || (index > 2 && section.GetType() != typeof(TableRowSection)))
                {
                    break;
                }
                marginTop += (int)section.GetHeight(g);

                if (minTableHeight == 0)
                {
                    minTableHeight = (int)section.BottomPageOffset;
                }

                index++;
            }

            return (marginTop + minTableHeight) > PrintSection.PrintMargins.Bottom;
        }

        /// <summary>
        /// Sections print in order until one sets _continueAt; true means another page follows.
        /// </summary>
        private bool PrintFirstPage(Graphics g)
        {
            _mY = PrintSection.PrintMargins.Top;
            _pageNumber = 1;
            PrintHeader(g);
            PrintFooter(g);

            foreach (PrintSection section in _sections)
            {
                section.Print(ref _mY, g, ref _pageNumber, ref _continueAt);
                if (_continueAt != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Replays the sections from the start with the saved marker and keeps _mY and _pageNumber
        /// from the previous page. It stops for another page when the marker changes, or when the
        /// section that is the marker reports it unchanged; the cast expects such a marker to be a
        /// PrintSection.
        /// </summary>
        private bool PrintSubsequentPage(Graphics g)
        {
            object continueAt = _continueAt;

            PrintHeader(g);
            PrintFooter(g);

            foreach (PrintSection section in _sections)
            {
                section.Print(ref _mY, g, ref _pageNumber, ref continueAt);
                if (continueAt != null)
                {
                    if (continueAt != _continueAt || section == (PrintSection)_continueAt)
                    {
                        _continueAt = continueAt;
                        return true;
                    }
                }
            }
            // Reached when no stop fired; false ends the run.
            _continueAt = continueAt;
            return false;
        }

        /// <summary>
        /// A null marker means the first page of the job, so the total is counted here with the
        /// printer's own margins and Graphics.
        /// </summary>
        private void OnPrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            PrintSection.SetPrintArgs(e.MarginBounds, e.PageBounds);
            if (_continueAt == null)
            {
                CountPages(e.Graphics);
                e.HasMorePages = PrintFirstPage(e.Graphics);
            }
            else
                e.HasMorePages = PrintSubsequentPage(e.Graphics);
        }

        private void InitialiseForPrint()
        {
            _continueAt = null;
            PrintSection.Initialise(_printOptions);
            _footerFont = new Font(_printOptions.FontFamily, _printOptions.FontSize);
            // With the defaults, the footer is 6 and the header is bold 10.
            _headerFont = new Font(_printOptions.FontFamily, _printOptions.FontSize + 4, FontStyle.Bold);
        }

        private void OnPrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            InitialiseForPrint();
        }

        private void OnPrintDocument_EndPrint(object sender, PrintEventArgs e)
        {

        }

        #region Private props
        private PrintDocument _printDocument = null;
        private PrintOptions _printOptions = null;
        private List<PrintSection> _sections = new List<PrintSection>();
        /// <summary>
        /// Null before the first page; otherwise the last marker returned by Print, handed back to
        /// the sections on the next page.
        /// </summary>
        private object _continueAt = null;
        private string _headerTitle = "";
        /// <summary>
        /// Current vertical layout position, shared by counting and printing.
        /// </summary>
        private int _mY = 0;
        private int _pageNumber = 1;
        private int _totalPages = 1;
        private Font _headerFont = null;
        private Font _footerFont = null;
        private Metafile _metaFile;

        #endregion
    }
}
