/*
 * Contract for something that edits a given VisualStructure node.
 */
namespace FenveZa.ActivityShell.UI.VisualStructure
{
    public interface IVisualStructureEditor
    {
        #region Public Methods

        void Edit(VisualStructure VisualStructure);

        #endregion
    }
}
