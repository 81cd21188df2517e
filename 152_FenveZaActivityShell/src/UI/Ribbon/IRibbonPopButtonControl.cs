/*
 * Ribbon button whose popup items are built by adding shell Commands and separators.
 */
using FenveZa.ActivityShell.Commands;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonPopButtonControl : IRibbonControl, IRibbonItem
    {
        object PopupItems { get; set; }
        void Add(Command cmd);
        void AddSeparator();
    }
}
