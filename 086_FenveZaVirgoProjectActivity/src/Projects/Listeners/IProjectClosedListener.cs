/*
 * Listener called with a project that has been closed.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Listeners
{
    public interface IProjectClosedListener
    {
        #region Methods

        void ProjectClosed(IProject project);

        #endregion
    }
}
