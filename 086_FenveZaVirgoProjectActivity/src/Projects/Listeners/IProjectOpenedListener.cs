/*
 * Listener called with a project that has been opened.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Listeners
{
    public interface IProjectOpenedListener
    {
        void ProjectOpened(IProject project);
    }
}
