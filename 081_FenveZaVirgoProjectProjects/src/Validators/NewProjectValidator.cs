/*
 * Turns the results of the imported folder and filename validators into dialog messages for a new
 * project. The Get methods return the message text for a failure and null for valid input. The Is
 * methods reduce the same checks to a bool and run the validator again on each call.
 */
namespace FenveZa.Virgo.Project.Projects.Validators
{
    using System.ComponentModel.Composition;
    using FenveZa.Core;
    using FenveZa.Virgo.ProjectActivity.Projects.Management;
    using FenveZa.Virgo.ProjectActivity.Projects.Validators;

    [Export(typeof(INewProjectValidator))]
    public class NewProjectValidator : INewProjectValidator
    {
        [Import]
        private IProjectFilenameValidator _projectFilenameValidator;

        [Import]
        private IProjectsFolderValidator _projectsFolderValidator;

        /// <summary>
        /// Imports must be satisfied here because every method calls one of the two validator
        /// fields, which stay null until then.
        /// </summary>
        public NewProjectValidator()
        {
            // SatisfyImports
            IoC.SatisfyImports(this);
        }

        /// <summary>
        /// Example: an Empty result yields PathWarningNotSpecified, and a value outside the four
        /// listed cases yields UnknownPath rather than null.
        /// </summary>
        public string GetErrorForPath(string path)
        {
            var validResult = _projectsFolderValidator.Validate(path);
            switch (validResult)
            {
                case ProjectsFolderValidationResult.Empty:
                    return Strings.NewProjectDialog.PathWarningNotSpecified;
                case ProjectsFolderValidationResult.NotExist:
                    return Strings.NewProjectDialog.PathWarningFolderNotFound;
                case ProjectsFolderValidationResult.Readonly:
                    return Strings.NewProjectDialog.PathWarningFolderReadonly;
                case ProjectsFolderValidationResult.Valid:
                    break;
                default:
                    return Strings.NewProjectDialog.UnknownPath;
            }

            return null;
        }

        /// <summary>
        /// Runs no folder check: path goes only to the filename validator, and a TooLong result
        /// reports the PathTooLong text rather than a name message.
        /// </summary>
        public string GetErrorForName(string path, string name)
        {
            var validResult = _projectFilenameValidator.Validate(path, name);
            switch (validResult)
            {
                case FilenameValidationResult.Empty:
                    return Strings.NewProjectDialog.ProjectNameWarningNotSpecified;
                case FilenameValidationResult.InvalidCharacters:
                    return Strings.NewProjectDialog.ProjectNameWarningNotValid;
                case FilenameValidationResult.AlreadyExists:
                    return Strings.NewProjectDialog.ProjectNameWarningAlreadyExists;
                case FilenameValidationResult.TooLong:
                    return Strings.NewProjectDialog.PathTooLong;
                case FilenameValidationResult.Valid:
                    break;
                default:
                    // Unlisted results give UnknownProject, so only Valid produces null.
                    return Strings.NewProjectDialog.UnknownProject;
            }

            return null;
        }

        public bool IsValidPath(string path)
        {
            return _projectsFolderValidator.Validate(path) == ProjectsFolderValidationResult.Valid;
        }

        public bool IsValidName(string path, string name)
        {
            return _projectFilenameValidator.Validate(path, name) == FilenameValidationResult.Valid;
        }
    }
}
