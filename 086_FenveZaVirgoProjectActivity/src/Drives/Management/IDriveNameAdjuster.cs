using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Management
{
    /// <summary>
    /// Adjusts drive names; DefaultDriveName is used as the fallback name.
    /// </summary>
    public interface IDriveNameAdjuster
    {
        #region Properties

        string DefaultDriveName { get; }

        #endregion

        #region Methods

        string GetAdjustedDriveName(IDevice drive);

        string GetAdjustedDriveName(string displayName);

        // The drive's name, or a caption for an unnamed drive, for the drive tree and project overview.
        string GetNonEmptyDriveName(IDevice drive);

        #endregion
    }
}
