/*
 * Defines the results a project-name check can report, and the contract for checking a proposed
 * name against a projects folder.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    public enum ProjectNameValidationResult
    {
        Valid,
        Empty,
        InvalidCharacters,
        AlreadyExists,
        PathTooLong,
        // Names callers use for the same results.
        ProjectNameIsValid = Valid,
        NameIsEmpty = Empty,
        InvalidName = InvalidCharacters,
        /// <summary>
        /// Each alias has the same value as its target, so a switch cannot use both an alias and
        /// its target as case labels.
        /// </summary>
        InvalidNameOrPath = PathTooLong
    }

    public interface IProjectNameValidator
    {
        ProjectNameValidationResult Validate(string projectsFolderPath, string newProjectName);
    }
}
