namespace FenveZa.Virgo.ProjectActivity.Workspace.Commands
{
    /// <summary>
    /// The groups on the project windows tab.
    /// </summary>
    public enum ProjectWindowTabGroup
    {
        Arrange,

        Close
    }
}
