/*
 * Read-only source of one IRibbonTab.
 */
#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonTabProvider
    {
        #region Public Properties

        IRibbonTab Tab { get; }

        #endregion
    }
}
