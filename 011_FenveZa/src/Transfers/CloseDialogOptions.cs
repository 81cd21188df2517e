namespace FenveZa.Transfers
{
    /// <summary>
    /// Options when to close the transfer dialog.
    /// </summary>
    public enum CloseDialogOptions
    {
        /// <summary>
        /// The user has to close the dialog.
        /// </summary>
        UserClose,
        /// <summary>
        /// The dialog is closed automatically on success.
        /// </summary>
        AutoCloseOnSuccess,
        /// <summary>
        /// The dialog is closed automatically.
        /// </summary>
        AlwaysClose,
        // The name the extensions' file transfer (FenveZa.Connect.Extensions.Impl) uses.
        OnSuccess = AutoCloseOnSuccess,
        // Names the drive commands and online resolver (FenveZa.Virgo.Project.Drives) use.
        CloseOnSuccess = AutoCloseOnSuccess,
        AutoCloseOnTransferSuccess = AutoCloseOnSuccess,
        // Names the simple transfer dialog (FenveZa.Services.TransferManager.UI) uses.
        Standard = UserClose,
        Always = AlwaysClose,
        Close = AlwaysClose,
        // Names the drive-to-file and upload-user-program commands (FenveZa.Services.TransferManager.UI) use: a silent
        // save closes the dialog; a program upload shows its errors and completion until the user closes it.
        PromptToSaveAndClose = AlwaysClose,
        ShowErrorsAndCompletion = UserClose
    }
}
