namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Whether a view needs a live connection, offline data, or works with both.
    /// </summary>
    public enum ViewDataMode
    {
        LiveOnly,
        OfflineOnly,
        Both
    }
}
