namespace FenveZa.Services
{
    /// <summary>
    /// In namespace FenveZa.Services so that it is not ambiguous with System.Drawing.Printing.PrintAction in 057.
    /// Where a print job goes: the printer (after the print dialog), the print preview, or a PDF file.
    /// </summary>
    public enum PrintAction
    {
        PrintToPrinter,
        PrintToPreview,
        PrintToFile
    }
}
