/*
 * Contract for objects that say whether they accept a RecentFile and then handle it.
 */
namespace FenveZa.ActivityShell.Application.Files
{
  public interface IRecentFileHandler
  {
    bool CanHandle(RecentFile file);

    void Handle(RecentFile file);
  }
}
