/*
 * Declares a workspace entry's index, header and initial-tool flag.
 */
namespace FenveZa.Setup.Tools {

    public interface IDriveSetupWorkspaceInfo {
        int Index { get; }
        object Header { get; }
        bool InitialTool { get; }
    }
}
