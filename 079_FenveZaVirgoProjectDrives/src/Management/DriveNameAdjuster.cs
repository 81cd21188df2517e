namespace FenveZa.Virgo.Project.Drives.Management
{
    using System.ComponentModel.Composition;

    using FenveZa.ActivityShell.Application;
    using FenveZa.Devices;
    using FenveZa.Virgo.ProjectActivity.Drives.Management;

    /// <summary>
    /// Provides the drive names displayed in project editors for the Virgo product.
    /// </summary>
    [Export(typeof(IDriveNameAdjuster))]
    public class DriveNameAdjuster : IDriveNameAdjuster
    {
        /// <summary>
        /// Gets the default drive name displayed in project editors.
        /// </summary>
        /// <value>
        /// The default drive name.
        /// </value>
        public string DefaultDriveName
        {
            get
            {
                // The default is empty, so an empty display name stays empty after adjustment.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the drive name adjusted for display in the project editor.
        /// </summary>
        /// <param name="drive">The drive being displayed.</param>
        /// <returns>The display name of the drive, or the default drive name when it is empty.</returns>
        public string GetAdjustedDriveName(IDevice drive)
        {
            // Throws NullReferenceException when the drive is null, because DisplayName is read
            // without a check.
            return GetAdjustedDriveName(drive.DisplayName);
        }

        /// <summary>
        /// Gets the drive name adjusted for display in the project editor.
        /// </summary>
        /// <param name="displayName">The display name of the drive being displayed.</param>
        /// <returns>
        /// The display name provided, or the default drive name when it is empty.
        /// </returns>
        public string GetAdjustedDriveName(string displayName)
        {
            // Null and empty names both fall back to the default; a whitespace-only name is
            // returned as it is.
            if (!string.IsNullOrEmpty(displayName))
            {
                return displayName;
            }

            return DefaultDriveName;
        }

        public string GetNonEmptyDriveName(IDevice drive)
        {
            var name = GetAdjustedDriveName(drive);
            return string.IsNullOrEmpty(name) ? Strings.SR.UnnamedDrive : name;
        }
    }
}
