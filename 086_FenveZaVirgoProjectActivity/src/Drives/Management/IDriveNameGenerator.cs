/*
 * Generates a device name unique within a project, with an overload that starts from a given drive
 * name.
 */
namespace FenveZa.Virgo.ProjectActivity.Drives.Management
{
    public interface IDriveNameGenerator
    {
        #region Methods

        string GenerateUniqueDeviceName(IProject project);

        string GenerateUniqueDeviceName(IProject project, string driveName);

        #endregion
    }
}
