namespace FenveZa.Services.UI.Workspace
{
    /// <summary>
    /// Edge of the workspace, or floating, where a panel docks by default.
    /// </summary>
    public enum DockLocation
    {
        Top,
        Left,
        Right,
        Bottom,
        Floating,
        // Where the drive setup view's monitoring panel (FenveZa.Connect.Views.Drive.General.DriveSetup) docks.
        Embedded = 5
    }
}
