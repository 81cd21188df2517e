/*
 * Supplies ribbon groups with the name of the tab they target and a RibbonGroupInsertionPosition
 * value used to place them.
 */
using System.Collections.Generic;

#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonGroupsProvider
    {
        #region Public Properties

        IEnumerable<IRibbonGroup> RibbonGroups { get; }

        string RibbonGroupTabName { get; }

        RibbonGroupInsertionPosition RibbonGroupInsertionPosition { get; }

        #endregion
    }
}
