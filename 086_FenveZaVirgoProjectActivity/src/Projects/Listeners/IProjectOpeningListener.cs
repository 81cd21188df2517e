/*
 * Listener called with a project as it is being opened.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Listeners
{
    public interface IProjectOpeningListener
    {
        void ProjectOpening(IProject project);
    }
}
