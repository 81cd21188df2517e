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

        #endregion
    }
}
