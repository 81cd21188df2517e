/*
 * Contract for a ribbon group: an ordered set of IRibbonItem children with its own image Uri,
 * supporting add, insert at a position, and removal.
 */
using System;
using System.Collections.Generic;

#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonGroup : IRibbonItem
    {
        #region Public Properties

        IEnumerable<IRibbonItem> Controls { get; }

        Uri ImageUri { get; set; }

        #endregion

        #region Public Methods

        void Add(IRibbonItem Control);

        void Insert(IRibbonItem Control, int Position);

        void Remove(IRibbonItem Control);

        #endregion
    }
}
