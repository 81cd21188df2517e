namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    /// <summary>
    /// The outcome of checking a projects folder.
    /// </summary>
    public enum ProjectsFolderValidationResult
    {
        Valid,
        Empty,
        NotFound,
        Readonly,
        // Names callers use for the same results.
        IsNullOrEmpty = Empty,
        NotExist = NotFound,
        DoesNotExist = NotFound,
        DoesNotHaveWritePermission = Readonly
    }
}
