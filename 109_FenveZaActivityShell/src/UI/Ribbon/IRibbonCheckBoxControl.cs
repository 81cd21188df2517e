/*
 * Ribbon control contract that adds a nullable, settable check state to IRibbonControl.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonCheckBoxControl : IRibbonControl

    {
        #region Public Properties

        bool? IsChecked{get;set;}

        #endregion
    }
}
