/*
 * Contract for starting an edit of a given VisualStructure node.
 */
namespace FenveZa.ActivityShell.UI.VisualStructure
{
    public interface IVisualStructureEditor
    {
        void Edit(VisualStructure VisualStructure);
    }
}
