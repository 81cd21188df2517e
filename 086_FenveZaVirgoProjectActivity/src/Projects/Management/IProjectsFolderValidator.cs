/*
 * Checks a projects folder path, returning a ProjectsFolderValidationResult.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    public interface IProjectsFolderValidator
    {
        #region Methods

        ProjectsFolderValidationResult Validate(string projectsFolderPath);

        #endregion
    }
}
