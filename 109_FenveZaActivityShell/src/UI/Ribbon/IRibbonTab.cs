/*
 * Contract for a named ribbon tab holding IRibbonGroup children that can be added or removed, plus
 * an untyped associated object.
 */
using System.Collections.Generic;

#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonTab : IRibbonItem
    {
        #region Public Properties

        string Name { get; set; }

        IEnumerable<IRibbonGroup> Groups { get; }

        #endregion

        #region Public Methods

        void Add(IRibbonGroup Group);

        void Remove(IRibbonGroup Group);

        object AssociatedObject { get; set; }

        #endregion
    }
}
