/*
 * Exposes one VisualStructure, which can be a whole tree because VisualStructure is itself a
 * collection of VisualStructure.
 */
#region Using Directives


#endregion

namespace FenveZa.ActivityShell.UI.VisualStructure
{
    public interface IVisualStructureProvider
    {
        #region Public Properties

        VisualStructure VisualStructures { get; }
        #endregion
    }
}
