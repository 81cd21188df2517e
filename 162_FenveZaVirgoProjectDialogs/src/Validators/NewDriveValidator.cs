using System.IO;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Virgo.Project.Dialogs.Strings;

namespace FenveZa.Virgo.Project.Dialogs.Validators
{
    /// <summary>
    /// Checks the fields of the new drive dialog. The name becomes the drive's folder name in the project, so it
    /// must be given and hold no character that a file name cannot; type/version, mode and region must be chosen.
    /// The GetErrorFor methods give the message for an invalid field and null for a valid one.
    /// </summary>
    public class NewDriveValidator
    {
        public bool IsValidName(string driveName)
        {
            return GetErrorForName(driveName) == null;
        }

        public bool IsValidClassifier(IClassifier classifier)
        {
            return classifier != null;
        }

        public bool IsValidMode(IMode mode)
        {
            return mode != null;
        }

        public bool IsValidRegion(IRegion region)
        {
            return region != null;
        }

        public string GetErrorForName(string driveName)
        {
            if (string.IsNullOrWhiteSpace(driveName))
            {
                return SR.NewDriveValidator_NameEmpty;
            }

            var invalid = driveName.Trim().ToCharArray().Intersect(Path.GetInvalidFileNameChars()).ToArray();
            return invalid.Any() ? string.Format(SR.NewDriveValidator_NameInvalidCharacters, new string(invalid)) : null;
        }

        public string GetErrorForClassifier(IClassifier classifier)
        {
            return IsValidClassifier(classifier) ? null : SR.NewDriveValidator_NoClassifier;
        }

        public string GetErrorForMode(IMode mode)
        {
            return IsValidMode(mode) ? null : SR.NewDriveValidator_NoMode;
        }

        public string GetErrorForRegion(IRegion region)
        {
            return IsValidRegion(region) ? null : SR.NewDriveValidator_NoRegion;
        }
    }
}
