namespace FenveZa.Virgo.ProjectActivity.Workspace.Commands
{
    /// <summary>
    /// The groups on the project windows tab.
    /// </summary>
    public enum ProjectWindowTabGroup
    {
        Arrange,

        Close,

        // Names the project workspace's window tab (FenveZa.Virgo.Project.ProjectWorkspace) uses.
        ArrangeWindows = Arrange,
        CloseWindow = Close,

        // Names the project workspace's tab commands use: None for no group, reset layout in the workspace group
        // (the arrange commands sit in Arrange).
        None,
        Workspace
    }
}
