namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Whether a view opens on startup: never, always, or by choice.
    /// </summary>
    public enum ViewStartup
    {
        Never,
        Always,
        Optional
    }
}
