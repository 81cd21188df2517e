using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Virgo.ProjectActivity.Tree;

namespace FenveZa.Virgo.Project.ProjectTree.Visual
{
    /// <summary>
    /// The project tree's only item while no project is loaded. It is its own data object, so the commands that
    /// create or open a project see it as their parameter.
    /// </summary>
    public class NoProjectLoadedTreeItem : VisualStructure, INoProjectLoadedTreeItem
    {
        internal NoProjectLoadedTreeItem()
        {
            DataObject = this;
        }
    }
}
