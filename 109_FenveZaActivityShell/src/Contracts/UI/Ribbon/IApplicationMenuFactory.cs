/*
 * Contract for a factory that builds an IApplicationMenu on request.
 */
#region

#endregion

namespace FenveZa.ActivityShell.Contracts.UI.Ribbon
{
    public interface IApplicationMenuFactory
    {
        #region Public Methods

        IApplicationMenu CreateApplicationMenu();

        #endregion
    }
}
