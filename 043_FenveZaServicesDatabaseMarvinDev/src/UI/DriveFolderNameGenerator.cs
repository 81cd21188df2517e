/*
 * Picks a folder name for a drive that doesn't clash, ignoring case, with existing names. The
 * names come either from the subfolders of a parent directory, in which case the result is joined
 * to that directory, or from a set of devices. Every path uses one private routine. It
 * percent-encodes the drive name, uses a default prefix for blank names and appends a bracketed
 * number until the name is free.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Services.Database.MarvinDeviceData.Strings;
using FenveZa.Common.Utils.IO;
using FenveZa.Services.Devices.Database;
using FenveZa.Core.Data;

namespace FenveZa.Services.Database.MarvinDeviceData.UI
{
    [Export(typeof(IDriveFolderNameGenerator))]
    public class DriveFolderNameGenerator : IDriveFolderNameGenerator
    {
        #region IDriveFolderNameGenerator Members

        /// <inheritDoc />
        public string GetDriveFolderName(string driveName, string parentPath)
        {
            // Only folder names, not full paths, are compared; Directory.GetDirectories throws if
            // parentPath doesn't exist.
            IEnumerable<string> existingFolderNames = Directory.GetDirectories(parentPath).Select(dir => new DirectoryInfo(dir)).Select(di => di.Name);
            return Path.Combine(parentPath, GetDriveFolderName(driveName, existingFolderNames));
        }

        public string GetDriveFolderName(string driveName, IEnumerable<IDevice> existingDrives)
        {
            var existingFolderNames = new List<string>();

            foreach (var drive in existingDrives)
            {
                // A CTItem adds the last segment of its file path, or nothing if it has no path;
                // any other device adds its display name.
                if (drive is CTItem cti)
                {
                    if (cti.FilePath != null)
                        existingFolderNames.Add(new DirectoryInfo(cti.FilePath).Name);
                }
                else
                    existingFolderNames.Add(drive.DisplayName);
            }
            return GetDriveFolderName(driveName, existingFolderNames);
        }

        /// <summary>
        /// Static counterpart of the path-based overload, usable without an instance.
        /// </summary>
        public static string GenerateDriveFolderName(string driveName, string parentPath)
        {
            IEnumerable<string> existingFolderNames = Directory.GetDirectories(parentPath).Select(dir => new DirectoryInfo(dir)).Select(di => di.Name);
            return Path.Combine(parentPath, GetDriveFolderName(driveName, existingFolderNames));
        }

        private static string GetDriveFolderName(string driveName, IEnumerable<string> existingFolderNames)
        {
            //Encode characters which are not permitted in folder names.
            bool isValidDriveName = !(driveName == null || String.IsNullOrEmpty(driveName.Trim()));
            // Null, empty or whitespace-only names use the unnamed prefix instead of being
            // encoded.
            string sanatisedName = isValidDriveName ? PercentageEncoder.Encode(driveName) : SR.UnnamedDriveFolderNamePrefix;
            bool nameAlreadyInUse = existingFolderNames.Any(dirName => dirName.Equals(sanatisedName, StringComparison.InvariantCultureIgnoreCase));

            if (!nameAlreadyInUse)
            {
                // An encoded name made only of dots is refused even when free and falls through to
                // numbering.
                if (!sanatisedName.All(character => ".".Contains(character))) //relative path references not allowed as folder names
                    return sanatisedName;
            }

            // Named drives start numbering at 2 and unnamed ones at 1: if encoded name N is taken,
            // candidates run "N (2)", "N (3)"…; prefix P tries "P (1)" first.
            int appendedNumber = isValidDriveName ? 1 : 0;

            string folderName;
            do
            {
                appendedNumber++;
                folderName = sanatisedName + " (" + appendedNumber + ")";
                // The loop ends at the first candidate not found in the existing names, compared
                // ignoring case.
                nameAlreadyInUse = existingFolderNames.Any(dirName => String.Equals(dirName, folderName, StringComparison.InvariantCultureIgnoreCase));
            }
            while (nameAlreadyInUse);

            return folderName;
        }

        #endregion
    }
}
