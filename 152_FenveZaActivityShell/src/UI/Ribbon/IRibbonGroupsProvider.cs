/*
 * Supplies ribbon groups together with their target tab name and insertion position.
 */
using System.Collections.Generic;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonGroupsProvider
    {
        IEnumerable<IRibbonGroup> RibbonGroups { get; }
        string RibbonGroupTabName { get; }
        RibbonGroupInsertionPosition RibbonGroupInsertionPosition { get; }
    }
}
