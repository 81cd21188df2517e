using System.IO;
using FenveZa.Services.Devices;
using FenveZa.Devices;
using FenveZa.Comms.Discovery;

namespace FenveZa.Virgo.ProjectActivity.Drives.Management
{
    /// <summary>
    /// Creates drives for a project from a folder, dialog settings, a network scan result or a
    /// parameter file.
    /// </summary>
    public interface IDriveFactory
    {
        #region Properties

        IDeviceManager DeviceManager { get; }

        #endregion

        #region Methods

        IDrive CreateDrive(IProject project, DirectoryInfo driveDirectory);

        IDrive CreateDrive(IProject project, INewDriveContext newDriveContext);

        IDrive CreateDrive(IProject project, INetworkScanDrive discoveredDrive);

        /// <summary>
        /// Creates a new drive and adds it to the project specified.
        /// </summary>
        /// <param name="project">The <see cref="IProject"/> to add this drive to.</param>
        /// <param name="sourceParameterFile">The source parameter file path</param>
        /// <returns>The created <see cref="IDrive"/></returns>
        IDrive CreateDrive(IProject project, string sourceParameterFile);

        #endregion
    }
}
