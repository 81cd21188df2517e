/*
 * Upload stages valued 0 to 7; Validation, Upload and Update each precede a matching Failed
 * member.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Transfers
{
    public enum UploadState
    {
        Initialise = 0,
        Validation,
        ValidationFailed,
        Upload,
        UploadFailed,
        Update,
        UpdateFailed,
        Success
    }
}
