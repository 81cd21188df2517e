/*
 * Outcome of checking a proposed project file name, with five distinct values.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    public enum FilenameValidationResult
    {
        Valid,
        Empty,
        InvalidCharacters,
        AlreadyExists,
        PathTooLong,
        // Names callers use for the same results.
        Ok = Valid,
        Successfull = Valid,
        EmptyName = Empty,
        HasInvalidCharacters = InvalidCharacters,
        /// <summary>
        /// These aliases share the AlreadyExists value, so DirectoryExists and
        /// AlreadyContainsProject cannot be told apart, and the same holds for the PathTooLong
        /// names.
        /// </summary>
        DirectoryExists = AlreadyExists,
        AlreadyContainsProject = AlreadyExists,
        NameTooLong = PathTooLong,
        NewNameTooLong = PathTooLong,
        TooLong = PathTooLong
    }
}
