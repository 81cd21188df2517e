/*
 * Declares an object that exposes a workspace drive.
 */
namespace FenveZa.Setup.Tools {

	public interface IWorkspaceDriveProvider {
		IWorkspaceDrive WorkspaceDrive { get; }
	}
}
