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
        IncompatibleDevice,
        // Names 078's DeviceViewData sets: the mode does not fit; the drive's online state does not fit the view's data mode.
        Incompatiable = IncompatibleMode,
        Offline = 5
    }
}
