namespace FenveZa.Services.Files
{
    /// <summary>
    /// A file store entry that is a ".link" file pointing at a file elsewhere; FilePath is the target.
    /// </summary>
    public interface ILinkedFile
    {
        string LinkFileLocation { get; }
    }
}
