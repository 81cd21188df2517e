/*
 * Contract for a labelled set of ribbon tabs, readable as a sequence or by integer index, with add
 * and remove.
 */
#region

using System.Collections.Generic;

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonTabCollection : IRibbonItem
    {
        #region Public Properties

        IEnumerable<IRibbonTab> Tabs { get; }

        IRibbonTab this[int Index] { get; }

        #endregion

        #region Public Methods

        void Add(IRibbonTab Tab);

        void Remove(IRibbonTab Tab);

        #endregion
    }
}
