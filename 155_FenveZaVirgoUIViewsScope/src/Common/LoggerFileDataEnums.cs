namespace FenveZa.Virgo.UI.Views.Scope.Common
{
    /// <summary>
    /// The upload sets OtherError first, then ExtractingData, then TransferCompleted or an error,
    /// and ends at DataExtracted after a successful load.
    /// </summary>
    public enum LoggerFileDataStatus
    {
        TransferCompleted,

        DataExtracted,

        FileMissing,

        FileReadError,

        OtherError,

        ExtractingData
    }

    public enum FileExportType
    {
        BinaryFormat,

        CSVFormat,

        // The names the export dialog (ExportManagerViewModel) picks by file extension.
        BinaryFile = BinaryFormat,

        CSVFile = CSVFormat,
    }
}
