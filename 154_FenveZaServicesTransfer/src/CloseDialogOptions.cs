/*
 * Names how a transfer dialog closes when done. UserClose is zero and so is the default.
 */
namespace FenveZa.Services.Transfer
{
    public enum CloseDialogOptions
    {
        UserClose = 0,
        AutoCloseOnSuccess = 1,
        AlwaysClose = 2
    }
}
