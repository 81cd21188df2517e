namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// The view info of a whole-project view (an <see cref="IProjectWorkspaceView"/>); the project workspace opens
    /// those whose StartupOption asks for it. It is one of the project activity's views (its exporters export it
    /// as an IProjectActivityView too).
    /// </summary>
    public interface IProjectWorkspaceViewInfo : IProjectActivityView
    {
    }
}
