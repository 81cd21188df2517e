/*
 * Contract for putting a report together: set Title, add chapters through the Add methods, then
 * call BuildReport to get the IPrintReport.
 */
namespace FenveZa.Services.Print
{
    /// <summary>
    /// Builds a custom report chapter by chapter.
    /// </summary>
    public interface IPrintReportBuilder
    {
        string Title { get; set; }

        void AddProjectChapter(PrintHeaderSettings printHeader);

        void AddDriveChapter(DrivePrintHeaderSettings drivePrintHeader);

        void AddParagraphsChapter(string title, string subtitle, string[] paragraphs);

        void AddTwoColumnChapter(string title, string[] column1Values, string[] column2Values);

        void AddMultiColumnChapter<T>(string title, string subtitle, T[] rows, bool hasTitleRow)
            where T : MultiCellsRow;

        /// <summary>
        /// Same as the overload above, with added fractional widths; the array's type is nullable
        /// float, so single entries may be left null.
        /// </summary>
        void AddMultiColumnChapter<T>(string title, string subtitle, T[] rows, bool hasTitleRow, float?[] fractionalWidths)
            where T : MultiCellsRow;

        IPrintReport BuildReport();
    }
}
