/*
 * Abstract base for file store tree items that also supply a visual structure for display.
 */
namespace FenveZa.Services.Files.Filestore.CTItems
{
    using ActivityShell.UI.VisualStructure;
    using Core.Data;

    internal abstract class FileStoreItem : CTItem, IVisualStructureProvider
    {
        public abstract VisualStructure VisualStructures { get; }
    }
}
