/*
 * Ribbon group contract holding items that can be added, inserted at an integer position or
 * removed, plus an enum for where groups go.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    /// <summary>
    /// IRibbonGroupsProvider uses this to say where its groups are inserted.
    /// </summary>
    public enum RibbonGroupInsertionPosition 
    {
        Default,
        Start,
        End
    }

    public interface IRibbonGroup : IRibbonItem
    {
        IEnumerable<IRibbonItem> Controls { get; }
        Uri ImageUri { get; set; }
        void Add(IRibbonItem Control);
        void Insert(IRibbonItem Control, int Position);
        void Remove(IRibbonItem Control);
    }
}
