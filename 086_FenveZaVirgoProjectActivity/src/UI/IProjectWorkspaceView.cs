namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// A view model the project workspace shows as a whole-project view (exported under a contract name).
    /// </summary>
    public interface IProjectWorkspaceView
    {
    }
}
