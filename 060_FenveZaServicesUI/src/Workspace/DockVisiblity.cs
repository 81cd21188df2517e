namespace FenveZa.Services.UI.Workspace
{
    /// <summary>
    /// Dock state of a panel: shown, hidden or collapsed.
    /// </summary>
    public enum DockVisiblity
    {
        Show,
        Hide,
        Collapsed
    }
}
