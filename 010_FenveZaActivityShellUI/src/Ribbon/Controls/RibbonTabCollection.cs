/*
 * Tab list exported through MEF, with a new instance per import, built on List of IRibbonTab; Add,
 * Remove and the indexer pass straight to the base list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    [Export(typeof(IRibbonTabCollection))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RibbonTabCollection : List<IRibbonTab>, IRibbonTabCollection
    {
        public IEnumerable<IRibbonTab> Tabs => this;

        /// <summary>
        /// Hides the list indexer, so indexing through this type is read-only.
        /// </summary>
        public new IRibbonTab this[int Index] => base[Index];

        public void Add(IRibbonTab Tab)
        {
            base.Add(Tab);
        }

        public void Remove(IRibbonTab Tab)
        {
            base.Remove(Tab);
        }

        public String Label
        {
            get;
            set;
        }

        public Object ToolTip
        {
            get;
            set;
        }
    }
}
