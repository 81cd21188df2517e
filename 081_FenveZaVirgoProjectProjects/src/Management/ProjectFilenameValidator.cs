/*
 * Checks a proposed project name against a projects folder and returns the first failing result,
 * in order: blank name, invalid characters, a path that is too long, or an existing folder;
 * otherwise Ok. Validate runs every check as if a new project subfolder will be created, while the
 * static ValidateName lets callers skip the subfolder or the existence check.
 */
namespace FenveZa.Virgo.Project.Projects.Management
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;

    using FenveZa.Virgo.ProjectActivity.Projects.Management;

    [Export(typeof(IProjectFilenameValidator))]
    public class ProjectFilenameValidator : IProjectFilenameValidator
    {
        public FilenameValidationResult Validate(string projectsFolderPath, string proposedName)
        {
            return ValidateName(projectsFolderPath, proposedName, true, true);
        }

        public static FilenameValidationResult ValidateName(string projectsFolderPath, string proposedName, bool creatingSubFolder, bool checkIfAlreadyExists)
        {
            if (string.IsNullOrWhiteSpace(proposedName))
            {
                return FilenameValidationResult.EmptyName;
            }

            if (HasInvalidCharacters(proposedName))
            {
                return FilenameValidationResult.HasInvalidCharacters;
            }

            // A name typed with the project file extension in any case is reduced to its bare
            // name, so it gives the same folder and file as the name without it.
            if (string.Equals(Path.GetExtension(proposedName), ProjectManager.DefaultProjectFileExtension, StringComparison.InvariantCultureIgnoreCase))
            {
                proposedName = Path.GetFileNameWithoutExtension(proposedName);
            }

            // With a subfolder, folder C:\P and name Demo give the directory C:\P\Demo and the
            // file C:\P\Demo\Demo plus the extension; without one, the file sits directly in C:\P.
            var potentialProjectDir = creatingSubFolder ? Path.Combine(projectsFolderPath, proposedName) : projectsFolderPath;
            var potentialProjectFilePath = Path.Combine(potentialProjectDir, proposedName) + ProjectManager.DefaultProjectFileExtension;

            // The parent folder cannot be longer than 210, if it is then that would
            // guarantee that the project file path would be longer than 255.
            if (potentialProjectDir.Length > 210 || potentialProjectFilePath.Length >= 260)
            {
                return FilenameValidationResult.NameTooLong;
            }

            // An existing folder only fails when a new subfolder would be made and the caller
            // asked for the check.
            if (creatingSubFolder && checkIfAlreadyExists && Directory.Exists(potentialProjectDir))
            {
                return FilenameValidationResult.DirectoryExists;
            }

            return FilenameValidationResult.Ok;
        }

        private static bool HasInvalidCharacters(string proposedName)
        {
            var invalids = Path.GetInvalidFileNameChars();
            // The invalid file-name characters include path separators, so a name such as a\b is
            // rejected here.
            return proposedName.IndexOfAny(invalids) >= 0;
        }
    }
}
