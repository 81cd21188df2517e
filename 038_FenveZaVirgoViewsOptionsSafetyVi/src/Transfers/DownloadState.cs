/*
 * Download stages with implicit values counted from 0, so reordering members shifts their numbers;
 * four stages are each followed by a matching Failed member.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Transfers
{
    public enum DownloadState
    {
        Initialise = 0,
        Validation,
        ValidationFailed,
        PreDownloadConfiguration,
        PreDownloadConfigurationFailed,
        Download,
        DownloadFailed,
        PostDownload,
        Verification,
        VerificationFailed,
        DownloadFinalisation,
        Success,
        FSoECommsActive,
    }
}
