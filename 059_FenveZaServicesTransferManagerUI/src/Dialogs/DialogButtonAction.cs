namespace FenveZa.Services.TransferManager.UI.Dialogs
{
  /// <summary>
  ///   An enumeration representing the possible actions that a user can initiate via buttons on the dialog.
  /// </summary>
  public enum DialogButtonAction
  {
    /// <summary>
    ///   Dialog was cancelled.
    /// </summary>
    Cancel,

    /// <summary>
    ///   No action was chosen; close the dialog.
    /// </summary>
    Close,

    /// <summary>
    ///   The local copy should be downloaded.
    /// </summary>
    Download,

    /// <summary>
    ///   The action should be retried.
    /// </summary>
    Retry
  }
}
