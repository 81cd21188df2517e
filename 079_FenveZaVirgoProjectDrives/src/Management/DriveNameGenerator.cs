using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using System.ComponentModel.Composition;
using System.Linq;

namespace FenveZa.Virgo.Project.Drives.Management
{
    /// <summary>
    /// Exported through MEF; _driveNameValidator is filled by the container, so instances made with
    /// new have a null validator and throw on first use.
    /// </summary>
    [Export(typeof(IDriveNameGenerator))]
    public class DriveNameGenerator : IDriveNameGenerator
    {
        [Import]
        private IDriveNameValidator _driveNameValidator;

        public string GenerateUniqueDeviceName(IProject project)
        {
            return GenerateUniqueDeviceName(project, null);
        }

        /// <summary>
        /// Method required by IDriveNameGenerator interface to generate a unique name.
        /// The method must be passed a non-null value for <paramref name="project"/>.
        /// Any numeric suffix is removed from <paramref name="driveName"/> to give a base name.
        /// If the base name is unique in the project it is returned as it is, otherwise a numeric
        /// suffix starting from 2 is appended and incremented until the name is unique,
        ///     e.g., if the driveName is 'Drive 3' and 'Drive' already exists in the project, then the generated name will be 'Drive 2', or 'Drive 3' etc. if that already exists.
        /// </summary>
        /// <param name="project">The project value must not be null.</param>
        /// <param name="driveName">The name of the drive that will be generated will be based on this value.</param>
        /// <returns>A valid name.</returns>
        public string GenerateUniqueDeviceName(IProject project, string driveName)
        {
            string baseName = GetBaseDriveName(driveName);
            // The suffix stripper already trims, so this trim only matters if that behaviour
            // changes.
            if (!string.IsNullOrEmpty(baseName))
            {
                // Trim the trailing white space
                baseName = baseName.Trim();
            }

            if (_driveNameValidator.IsUniqueDriveName(project, baseName))
            {
                return baseName;
            }

            // Numbering starts at 2 because the bare base name already counts as the first drive,
            // e.g. with 'Drive' and 'Drive 2' taken the loop returns 'Drive 3'.
            int i = 1;
            string generatedName = baseName;
            bool isUnique;
            do
            {
                i++;
                generatedName = $"{baseName} {i}";
                // The validator reports an empty name as unique, so the loop only runs for a
                // non-empty base name; it stops once a free suffix is found.
                isUnique = _driveNameValidator.IsUniqueDriveName(project, generatedName);
            }
            while (!isUnique);

            return generatedName;
        }

        private static string GetBaseDriveName(string driveName)
        {
            if (string.IsNullOrEmpty(driveName))
            {
                return string.Empty;
            }

            return GetDriveNameWithoutNumericSuffix(driveName);
        }

        /// <summary>
        /// Removes a trailing numeric word from the drive name, e.g. 'Drive 3' gives 'Drive'.
        /// </summary>
        private static string GetDriveNameWithoutNumericSuffix(string driveName)
        {
            string[] words = driveName.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            // Only a whole trailing integer word is stripped, so 'Drive3' stays as it is and
            // 'Drive -3' becomes 'Drive'.
            if (words.Any() && int.TryParse(words.Last(), out int numericSuffix))
            {
                int basePartLength = driveName.Length - words.Last().Length;
                // A name that is only a number, such as '42', has no base part and is kept whole
                // instead of being reduced to an empty string.
                if (basePartLength > 0)
                {
                    return driveName.Remove(basePartLength).Trim();
                }
            }

            return driveName.Trim();
        }
    }
}
