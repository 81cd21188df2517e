/*
 * A helper that is initialised with the workspace manager it works on.
 */
namespace FenveZa.Services.UI.Workspace
{
    public interface IWorkspaceHelper
    {
        void Initialise(IWorkspaceManager manager);
    }
}
