/*
 * Checks a proposed project name against a projects folder and returns the result code of the
 * first check it fails: empty name, characters not allowed in file names, paths that are too long,
 * or an existing subfolder. The exported instance method runs the static check with subfolder
 * creation and the existence check both on.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using FenveZa.Virgo.ProjectActivity.Projects.Management;

namespace FenveZa.Virgo.Project.Projects.Management 
{
    [Export(typeof(IProjectNameValidator))]
    public class ProjectNameValidator : IProjectNameValidator
    {
        public ProjectNameValidationResult Validate(string projectsFolderPath, string newProjectName)
        {
            return ValidateName(projectsFolderPath, newProjectName, true, true);
        }

        public static ProjectNameValidationResult ValidateName(string projectsFolderPath, string newProjectName, bool creatingSubFolder, bool checkIfAlreadyExists)
        {
            if (string.IsNullOrWhiteSpace(newProjectName))
            {
                return ProjectNameValidationResult.NameIsEmpty;
            }

            // check if the name is valid
            if (HasInvalidCharacters(newProjectName))
            {
                return ProjectNameValidationResult.InvalidName;
            }

            // A trailing default project extension is dropped so it is not doubled when the
            // project file path is built.
            if (string.Equals(Path.GetExtension(newProjectName), ProjectManager.DefaultProjectFileExtension, StringComparison.InvariantCultureIgnoreCase))
            {
                newProjectName = Path.GetFileNameWithoutExtension(newProjectName);
            }

            // path for a subfolder
            string subFolderPath = creatingSubFolder ? Path.Combine(projectsFolderPath, newProjectName) : projectsFolderPath;
            
            // project file path
            string projectFilePath = Path.Combine(subFolderPath, newProjectName) + ProjectManager.DefaultProjectFileExtension;
            // Both limits are checked, so a short folder path can still fail on a long project
            // file path.
            if (subFolderPath.Length > 210 || projectFilePath.Length >= 260)
            {
                 return ProjectNameValidationResult.InvalidNameOrPath;
            }

            // check if a folder with the same name already exists
            if (creatingSubFolder && checkIfAlreadyExists && Directory.Exists(subFolderPath))
            {
                return ProjectNameValidationResult.AlreadyExists;
            }

            return ProjectNameValidationResult.ProjectNameIsValid;
        }
        

        private static bool HasInvalidCharacters(string newProjectName)
        {
            // The set of characters this returns depends on the platform.
            char[] invalidCharacters = Path.GetInvalidFileNameChars();

            return newProjectName.IndexOfAny(invalidCharacters) >= 0;
        }

      
    }
}
