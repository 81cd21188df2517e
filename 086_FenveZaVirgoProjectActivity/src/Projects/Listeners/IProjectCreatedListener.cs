/*
 * Listener called with a project that has been created.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Listeners
{
    public interface IProjectCreatedListener
    {
        void ProjectCreated(IProject project);
    }
}
