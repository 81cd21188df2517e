/*
 * Lists the outcomes of a job preview carried by TransferPreviewEventArgs. NoPreview is zero and
 * so is the default.
 */
namespace FenveZa.Services.Transfer
{
    public enum PreviewResult
    {
        NoPreview = 0,
        Ok = 1,
        NoComms = 2,
        DriveDerivativeMismatch = 3,
        NoParameterFile = 4,
        InvalidParameterFile = 5,
        DriveActive = 6,
        Error = 7,
        Cancelled = 8
    }
}
