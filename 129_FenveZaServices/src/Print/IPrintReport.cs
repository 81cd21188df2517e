namespace FenveZa.Services.Print
{
    /// <summary>
    /// A built report that can be printed, previewed or saved as PDF.
    /// </summary>
    public interface IPrintReport
    {
        string Title { get; }

        int ChapterCount { get; }

        void Print(PrintActionSettings printActionSettings);
    }
}
