/*
 * Checks a drive name's validity on its own and its uniqueness within a project.
 */
namespace FenveZa.Virgo.ProjectActivity.Drives.Management
{
    public interface IDriveNameValidator
    {
        bool IsValidDriveName(string driveName);

        bool IsUniqueDriveName(IProject project, string newDriveName);
    }
}
