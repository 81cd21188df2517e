namespace FenveZa.Services.Files.Extensions
{
  /// <summary>
  /// Opens files of one type.
  /// </summary>
  public interface IFileTypeHandler
  {
    void LoadFile(string path);
  }
}
