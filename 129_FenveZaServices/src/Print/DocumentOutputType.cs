/*
 * Names three document output choices, print, print preview and PDF, implicitly numbered 0 to 2.
 */
namespace FenveZa.Services.Print
{
    public enum DocumentOutputType
    {
        PrintOutput,
        PrintPreviewOutput,
        PDFOutput
    }
}
