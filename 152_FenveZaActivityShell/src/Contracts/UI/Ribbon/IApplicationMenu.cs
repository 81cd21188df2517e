/*
 * Application menu contract reporting whether a recent files manager is attached.
 */
using FenveZa.ActivityShell.UI.Ribbon;

namespace FenveZa.ActivityShell.Contracts.UI.Ribbon
{
    public interface IApplicationMenu 
    {
        bool HasRecentFilesManager
        {
            get;
        }
    }
}
