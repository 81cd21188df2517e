/*
 * Supplies a context tab collection and raises ContentChanged when its content changes.
 */
using System;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonContextTabProvider
    {
        IRibbonContextTabCollection ContextTab { get; }
        event EventHandler ContentChanged;
    }
}
