/*
 * Button contract that adds a nullable check state and an event that reports changes through
 * CheckChangedArg.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonToggleButtonControl : IRibbonButtonControl

    {
        #region Public Properties

        bool? IsChecked { get; set; }

        #endregion

        #region Events

        event System.EventHandler<CheckChangedArg> CheckStateChanged;

        #endregion
    }
}
