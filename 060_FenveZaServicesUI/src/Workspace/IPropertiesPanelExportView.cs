/*
 * Metadata for a properties panel: its name and whether it is a fallback.
 */
namespace FenveZa.Services.UI.Workspace
{
    public interface IPropertiesPanelExportView
    {
        string Name { get; }
        bool IsFallback { get; }
    }
}
