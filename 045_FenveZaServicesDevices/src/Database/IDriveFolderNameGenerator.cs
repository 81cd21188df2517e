/*
 * Produces a folder name for a drive from its name, judged against either a parent path or
 * existing drives.
 */
namespace FenveZa.Services.Devices.Database
{
    using FenveZa.Devices;
    using System.Collections.Generic;

    public interface IDriveFolderNameGenerator
    {
        string GetDriveFolderName(string driveName, string parentPath);

        string GetDriveFolderName(string driveName, IEnumerable<IDevice> existingDrives);
    }
}
