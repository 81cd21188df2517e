/*
 * Base contract for ribbon controls that extends IRibbonItem with a WPF ICommand and its
 * parameter, an image Uri and a Margin.
 */
#region Using Directives

using System;
using System.Windows.Input;

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonControl : IRibbonItem
    {
        #region Public Properties

        ICommand Command { get; set; }

        object CommandParameter { get; set; }

        Uri ImageUri { get; set; }

        Margin Margin { get; set; }
        #endregion
    }
}
