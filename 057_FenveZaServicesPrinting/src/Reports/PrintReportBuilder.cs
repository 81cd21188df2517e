/*
 * Collects chapters in call order and wraps them with a title into a PrintReport. Callers set
 * Title, add chapters in the order they should print, then call BuildReport.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.Services.Print;
using FenveZa.Services.Printing.Chapters;

namespace FenveZa.Services.Printing.Reports
{
    /// <summary>
    /// NonShared gives each MEF import its own builder, so separate reports never share a chapter
    /// list.
    /// </summary>
    [Export(typeof(IPrintReportBuilder)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class PrintReportBuilder : IPrintReportBuilder
    {
        private readonly List<PrintChapter> _chapters;

        public PrintReportBuilder()
        {
            _chapters = new List<PrintChapter>();
        }

        public string Title { get; set; }

        public void AddProjectChapter(PrintHeaderSettings printHeader)
        {
            _chapters.Add(new ProjectPropertiesChapter(printHeader));
        }

        public void AddDriveChapter(DrivePrintHeaderSettings drivePrintHeader)
        {
            _chapters.Add(new DrivePropertiesChapter(drivePrintHeader));
        }

        public void AddParagraphsChapter(string title, string subtitle, string[] paragraphs)
        {
            _chapters.Add(new ParagraphsChapter(title, subtitle, paragraphs));
        }

        public void AddTwoColumnChapter(string title, string[] column1Values, string[] column2Values)
        {
            _chapters.Add(new TwoColumnChapter(title, column1Values, column2Values));
        }

        public void AddMultiColumnChapter<T>(string title, string subtitle, T[] rows, bool hasTitleRow)
            where T : MultiCellsRow
        {
            // Delegates with null fractionalWidths; column widths are then left to
            // MultiColumnChapter.
            AddMultiColumnChapter(title, subtitle, rows, hasTitleRow, null);
        }


        public void AddMultiColumnChapter<T>(string title, string subtitle, T[] rows, bool hasTitleRow, float?[] fractionalWidths)
            where T : MultiCellsRow
        {
            _chapters.Add(new MultiColumnChapter<T>(title, subtitle, rows, hasTitleRow, fractionalWidths));
        }

        public IPrintReport BuildReport()
        {
            // The report receives this builder's list itself, not a copy. Chapters added after
            // BuildReport therefore also print in that report, and every report built here shares
            // them. The title is read at this call.
            return new PrintReport(Title, _chapters);
        }
    }
}
