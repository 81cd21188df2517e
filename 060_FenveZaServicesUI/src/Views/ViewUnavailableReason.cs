namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Why a view cannot be opened now; None means it is available.
    /// </summary>
    public enum ViewUnavailableReason
    {
        None,
        OnlineOnly,
        OfflineOnly,
        IncompatibleMode,
        IncompatibleDevice
    }
}
