namespace FenveZa.Services.Files.Extensions
{
  /// <summary>
  /// Finds the file type info and handler for a file and opens files through them.
  /// </summary>
  public interface IFileExtensionManager
  {
    IFileTypeExtensionInfo GetFileExtensionHandlerInfo(string filename);

    IFileTypeHandler GetFileExtensionHandler(string filename);

    bool Open(string file);
  }
}
