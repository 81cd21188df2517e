/*
 * Factory contract whose CreateApplicationMenu returns an IApplicationMenu instance.
 */
namespace FenveZa.ActivityShell.Contracts.UI.Ribbon
{
    public interface IApplicationMenuFactory
    {
        IApplicationMenu CreateApplicationMenu();
    }
}
