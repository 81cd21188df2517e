namespace FenveZa.Services.Files
{
    /// <summary>
    /// A file shown in a file store tree, handed to commands and views as their parameter.
    /// </summary>
    public interface IFileObject
    {
        string FilePath { get; }

        object Parent { get; }

        KnownFileTypes FileTypeHint { get; }
    }
}
