/*
 * Declares a download job that carries a source parameter file and a PostDownloadAction flags
 * value, on top of the advanced job members.
 */
using FenveZa.Parameters;

namespace FenveZa.Services.Transfer
{
    public interface IAdvancedDownloadJob : IAdvancedTransferJob
    {
        IParameterFile SourceParameterFile { get; set; }

        PostDownloadAction PostDownloadAction { get; set; }
    }
}
