/*
 * A set of contextual ribbon tabs that is shown, activated, coloured and edited as one unit; tabs
 * are read by enumeration or by integer index.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonContextTabCollection:IRibbonItem
    {
        bool IsVisible { get; }
        bool IsActive { get; set; }
        Color Color { get; set; }
        IEnumerable<IRibbonTab> Tabs { get; }
        IRibbonTab this[int index] { get; }
        void RemoveAll();
        void Add(IRibbonTab tab);
        void Remove(IRibbonTab tab);
    }
}
