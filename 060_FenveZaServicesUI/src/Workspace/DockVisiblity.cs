namespace FenveZa.Services.UI.Workspace
{
    /// <summary>
    /// Dock state of a panel: shown, hidden or collapsed.
    /// </summary>
    public enum DockVisiblity
    {
        Show,
        Hide,
        Collapsed,
        // The name the extensions' view panel (FenveZa.Connect.Extensions.Impl) uses for a panel folded to the side.
        AutoHide = Collapsed,
        // Names the project tree panel (082) and the properties panel (077) use: shown, and not shown at start.
        Visible = Show,
        None = Hide
    }
}
