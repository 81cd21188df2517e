using FenveZa.Connection;
using FenveZa.Devices;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Finds the physically connected drive (or its connection) for an offline device, so that a
    /// command on the offline device can be carried out on the real one. The caller disposes the
    /// drive it gets.
    /// </summary>
    public interface IConnectedDriveFinder
    {
        IDevice FindConnectedDrive(IDevice offlineDrive);

        /// <summary>
        /// Null when no drive answers; the warning is shown only if asked for.
        /// </summary>
        IDevice FindConnectedDrive(IDevice offlineDrive, bool showWarningMessage);

        IConnection GetConnection(IDevice offlineDrive);

        IConnection GetConnection(IDevice offlineDrive, InitialConnectionState initialState, ConnectionOptions connectionOptions = ConnectionOptions.None);
    }
}
