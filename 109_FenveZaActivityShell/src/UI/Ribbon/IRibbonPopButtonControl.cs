/*
 * Ribbon control whose popup items are held as one untyped object.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonPopButtonControl : IRibbonControl

    {
        #region Public Properties

        object PopupItems { get; set; }

        #endregion
    }
}
