namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    /// <summary>
    /// The outcome of checking a proposed project file name.
    /// </summary>
    public enum FilenameValidationResult
    {
        Valid,
        Empty,
        InvalidCharacters,
        AlreadyExists,
        PathTooLong
    }
}
