/*
 * Contract exposing one VisualStructure instance through VisualStructures.
 */
namespace FenveZa.ActivityShell.UI.VisualStructure
{
    public interface IVisualStructureProvider
    {
        VisualStructure VisualStructures { get; }
    }
}
