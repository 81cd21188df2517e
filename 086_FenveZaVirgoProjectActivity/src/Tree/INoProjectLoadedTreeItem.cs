namespace FenveZa.Virgo.ProjectActivity.Tree
{
    /// <summary>
    /// The item the project tree shows while no project is loaded; commands that create or open a project are
    /// offered on it.
    /// </summary>
    public interface INoProjectLoadedTreeItem
    {
    }
}
