/*
 * Read-only source of one IRibbonTabCollection for whoever consumes it.
 */
#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonTabCollectionProvider
    {
        #region Public Properties

        IRibbonTabCollection RibbonTabCollection { get; }

        #endregion
    }
}
