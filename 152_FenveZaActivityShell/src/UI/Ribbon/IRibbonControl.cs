/*
 * Base for command-bound ribbon controls: an ICommand with its parameter, plus an image and a
 * margin.
 */
using System;
using System.Windows.Input;
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonControl : IRibbonItem
    {
        ICommand Command { get; set; }
        object CommandParameter { get; set; }
        Uri ImageUri { get; set; }
        Margin Margin { get; set; }
    }
}
