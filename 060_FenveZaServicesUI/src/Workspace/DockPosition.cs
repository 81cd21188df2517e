/*
 * Where a tool window docks relative to another window, or tabbed with it.
 */
namespace FenveZa.Services.UI.Workspace
{
    public enum DockPosition
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
        Tabbed
    }
}
