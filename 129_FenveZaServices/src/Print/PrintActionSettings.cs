namespace FenveZa.Services.Print
{
    /// <summary>
    /// Says how a report is output: printed, previewed, or saved as a PDF file.
    /// </summary>
    public class PrintActionSettings
    {
        /// <summary>Print to the printer, or to the preview when <paramref name="preview"/> is true.</summary>
        public PrintActionSettings(bool preview)
        {
            PrintAction = preview ? PrintAction.PrintToPreview : PrintAction.PrintToPrinter;
        }

        /// <summary>Save the report as a PDF file at <paramref name="toFile"/>.</summary>
        public PrintActionSettings(string toFile)
        {
            PrintAction = PrintAction.PrintToFile;
            ToFile = toFile;
        }

        public PrintAction PrintAction { get; }

        public string ToFile { get; }
    }
}
