/*
 * Declares a lookup from a device to its workspace drive.
 */
namespace FenveZa.Setup.Tools {

    using FenveZa.Devices;
    public interface IWorkspaceDriveLocator {
        IWorkspaceDrive GetWorkspaceDrive(IDevice device);
    }
}
