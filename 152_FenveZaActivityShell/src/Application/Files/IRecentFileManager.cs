/*
 * Contract to load, save and edit a recent-file list, removing entries by object or by path.
 */
namespace FenveZa.ActivityShell.Application.Files
{
  public interface IRecentFileManager
  {
    void Load();

    void Save();

    void Add(RecentFile file);

    void Remove(RecentFile file);

    void Remove(string path);

    string GetLastPath();
  }
}
