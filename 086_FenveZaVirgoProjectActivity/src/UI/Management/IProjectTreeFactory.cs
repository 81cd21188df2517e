/*
 * Creates a project folder visual structure from a text string.
 */
using FenveZa.ActivityShell.UI.VisualStructure;

namespace FenveZa.Virgo.ProjectActivity.UI.Management
{
    public interface IProjectTreeFactory
    {
        IProjectFolderVisualStructure CreateProjectFolder(string text);
    }
}
