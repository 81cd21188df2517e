/*
 * Labelled set of ribbon tabs, read by enumeration or integer index and changed through Add and
 * Remove.
 */
using System.Collections.Generic;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonTabCollection : IRibbonItem
    {
        IEnumerable<IRibbonTab> Tabs { get; }
        IRibbonTab this[int Index] { get; }

        void Add(IRibbonTab Tab);
        void Remove(IRibbonTab Tab);
    }
}
