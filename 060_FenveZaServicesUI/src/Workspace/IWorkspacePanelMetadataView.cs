/*
 * Panel metadata: its GUID as a string, whether it is always initialised, its load order and its
 * workspaces.
 */
namespace FenveZa.Services.UI.Workspace
{
    public interface IWorkspacePanelMetadataView
    {
        string GuidString { get; }
        bool AlwaysInitialise { get; }
        int LoadSequence { get; }
        string Workspaces { get; }
    }
}
