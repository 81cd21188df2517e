using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// A view model the project workspace shows as a whole-project view (exported under a contract name); the view
    /// provider creates it as an <see cref="IView"/>.
    /// </summary>
    public interface IProjectWorkspaceView : IView
    {
    }
}
