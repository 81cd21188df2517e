namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    public enum ProjectNameValidationResult
    {
        Valid,
        Empty,
        InvalidCharacters,
        /// <summary>
        /// The name matches an entry already present in the projects folder.
        /// </summary>
        AlreadyExists,
        PathTooLong
    }

    /// <summary>
    /// Checks a proposed project name against an existing projects folder before creation.
    /// </summary>
    public interface IProjectNameValidator
    {
        ProjectNameValidationResult Validate(string projectsFolderPath, string newProjectName);
    }
}
