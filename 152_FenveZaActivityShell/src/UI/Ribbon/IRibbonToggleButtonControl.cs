/*
 * Ribbon toggle button with a nullable checked state and an event raised when that state changes.
 */
using System;
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonToggleButtonControl : IRibbonButtonControl, IRibbonControl, IRibbonItem
    {
        bool? IsChecked { get; set; }
        event EventHandler<CheckChangedArg> CheckStateChanged;
    }
}
