namespace FenveZa.Services.Files.Filestore
{
    /// <summary>
    /// A child of a drive node that owns one of its file stores, found by the store id.
    /// </summary>
    public interface IFilestoreServiceProvider
    {
        IFilestoreService Filestore { get; }
    }
}
