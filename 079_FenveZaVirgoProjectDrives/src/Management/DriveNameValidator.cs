/*
 * Checks proposed drive names. A name is valid when it is usable as a folder name, and unique when
 * no drive-type device in the project already shows that trimmed name. Null or blank names pass
 * both checks, so a caller that needs a non-empty name must test for that separately.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.IO;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Management;

namespace FenveZa.Virgo.Project.Drives.Management
{
    [Export(typeof(IDriveNameValidator))]
    public class DriveNameValidator : IDriveNameValidator
    {
        /// <summary>
        /// See <see cref="IDriveNameValidator.IsValidDriveName"/>.
        /// </summary>
        public bool IsValidDriveName(string driveName)
        {
            if (driveName == null || string.IsNullOrEmpty(driveName.Trim()))
            {
                // Blank names count as valid here, even though IsValidFolderName would reject
                // them.
                return true;
            }

            return IsValidFolderName(driveName.Trim());
        }

        /// <summary>
        /// See <see cref="IDriveNameValidator.IsUniqueDriveName"/>.
        /// </summary>
        public bool IsUniqueDriveName(IProject project, string newDriveName)
        {
            // If no drives are in the project, the name is unique
            if (project.NumberOfDevices == 0)
            {
                // An empty project accepts any name, including null, before the name is examined
                // at all.
                return true;
            }

            if (newDriveName == null || string.IsNullOrEmpty(newDriveName.Trim()))
            {
                return true;
            }

            string trimmedDriveName = newDriveName.Trim();

            // Only drive-type devices count, so a non-drive device with the same name is not a
            // clash. Stored names are compared untrimmed, so an existing 'Drive ' does not clash
            // with 'Drive'.
            return !project.Devices.Any(dev => dev.DisplayName == trimmedDriveName && dev.Type == DeviceType.DEVICE_DRIVE);
        }

        private static bool IsValidFolderName(string folderName)
        {
            if (folderName == null || string.IsNullOrEmpty(folderName.Trim()))
            {
                return false;
            }

            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            // Length is already positive here. The real test is that no character from the
            // platform's invalid file-name set appears, e.g. 'Drive/1' fails.
            return folderName.Length > 0 && folderName.IndexOfAny(invalidFileNameChars) == -1;
        }
    }
}
