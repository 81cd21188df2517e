/*
 * Exposes one read-only flag saying whether a recent-files manager is present.
 */
namespace FenveZa.ActivityShell.Contracts.UI.Ribbon
{
    public interface IApplicationMenu
    {
        #region Properties

        bool HasRecentFilesManager { get; }

        #endregion
    }
}
