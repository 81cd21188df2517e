/*
 * An advanced transfer job that adds a source parameter file and a combination of post-download
 * action flags.
 */
using FenveZa.Parameters;

namespace FenveZa.Transfers
{
    public interface IAdvancedDownloadJob : IAdvancedTransferJob
    {
        IParameterFile SourceParameterFile { get; set; }
        PostDownloadAction PostDownloadAction { get; set; }
    }
}
