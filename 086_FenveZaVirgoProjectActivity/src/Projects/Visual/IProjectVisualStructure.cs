using FenveZa.ActivityShell.UI.VisualStructure;

namespace FenveZa.Virgo.ProjectActivity.Projects.Visual
{
    /// <summary>
    /// The project's own node of the project tree; its children are the project's drives and folders.
    /// </summary>
    public interface IProjectVisualStructure : IVisualStructure
    {
    }
}
