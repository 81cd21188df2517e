/*
 * Listener called with a project that is closing; it returns a bool answer.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Listeners
{
    public interface IProjectClosingListener
    {
        #region Methods

        bool ProjectClosing(IProject project);

        #endregion
    }
}
