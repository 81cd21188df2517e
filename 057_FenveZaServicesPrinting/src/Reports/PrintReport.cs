/*
 * A titled report holding an ordered chapter sequence. Print builds and numbers the chapters into
 * one section list, then hands that list, the title and the settings to PrintingManager.
 */
namespace FenveZa.Services.Printing.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using FenveZa.Services.Print;
    using FenveZa.Services.Printing.Chapters;
    using FenveZa.Services.Printing.PrintSections;

    using NLog;

    public class PrintReport : IPrintReport
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly string _title;
        private readonly IEnumerable<PrintChapter> _chapters;

        internal PrintReport(string title, IEnumerable<PrintChapter> chapters)
        {
            _title = title;
            _chapters = chapters;
        }

        public string Title
        {
            get { return _title; }
        }

        public int ChapterCount
        {
            // Counts every chapter, titled or not, enumerating the sequence on each call.
            get { return _chapters.Count(); }
        }

        public void Print(PrintActionSettings printActionSettings)
        {
            try
            {
                PrintingManager.Print(GeneratePrintSections(), Title, printActionSettings);
            }
            catch (Exception exception)
            {
                // Failures are logged and swallowed, so callers get no exception and no sign the
                // print failed.
                Logger.ErrorException("Failed to print report", exception);
            }
        }

        private List<PrintSection> GeneratePrintSections()
        {
            var printSections = new List<PrintSection>();

            int chapterNumber = 0;
            foreach (PrintChapter chapter in _chapters)
            {
                // Only titled chapters advance the number: titles A, null, B are built as 1, 1, 2,
                // and a leading untitled chapter gets 0. This differs from the section factories,
                // which number by position.
                if (chapter.Title != null)
                {
                    chapterNumber++;
                }

                chapter.BuildChapter(chapterNumber);
                printSections.AddRange(chapter.Sections);
            }

            return printSections;
        }
    }
}
