/*
 * Ribbon panel control that accepts untyped child controls through Add.
 */
#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonRowPanel : IRibbonControl
    {
        #region Public Methods

        void Add(object Control);

        #endregion
    }
}
