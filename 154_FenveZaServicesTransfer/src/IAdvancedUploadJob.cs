/*
 * Declares an upload job that adds a settable target parameter filename to the advanced job
 * members.
 */
namespace FenveZa.Services.Transfer
{
    public interface IAdvancedUploadJob : IAdvancedTransferJob
    {
        string TargetParameterFilename { get; set; }
    }
}
