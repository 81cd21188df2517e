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
        CloseWindow = Close
    }
}
