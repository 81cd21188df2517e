/*
 * Checks a proposed project name inside a projects folder, returning a FilenameValidationResult.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    public interface IProjectFilenameValidator
    {
        #region Methods

        FilenameValidationResult Validate(string projectsFolderPath, string proposedName);

        #endregion
    }
}
