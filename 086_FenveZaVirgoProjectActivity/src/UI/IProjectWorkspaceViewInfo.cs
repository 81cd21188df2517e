using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// The view info of a whole-project view (an <see cref="IProjectWorkspaceView"/>); the project workspace opens
    /// those whose StartupOption asks for it.
    /// </summary>
    public interface IProjectWorkspaceViewInfo : IViewInfo
    {
    }
}
