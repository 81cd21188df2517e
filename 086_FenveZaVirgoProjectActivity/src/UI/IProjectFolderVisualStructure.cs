using FenveZa.ActivityShell.Application.Objects;

namespace FenveZa.ActivityShell.UI.VisualStructure
{
    /// <summary>
    /// A folder node of the project tree; folders can be renamed and hold drives and other folders.
    /// </summary>
    public interface IProjectFolderVisualStructure : IVisualStructure, IRenamable
    {
    }
}
