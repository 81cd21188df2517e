/*
 * A command that holds a settable reference to the project it acts on.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Commands
{
    public interface IProjectCommand
    {
        IProject Project { get; set; }
    }
}
