using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    /// <summary>
    /// Context tabs shown together in one color. The ribbon manager shows them and sets IsActive; the
    /// collection is visible while it is active and has tabs.
    /// </summary>
    [Export(typeof(IRibbonContextTabCollection))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RibbonContextTabCollection : List<IRibbonTab>, IRibbonContextTabCollection
    {
        public bool IsVisible => IsActive && Count > 0;

        public bool IsActive { get; set; }

        public Color Color { get; set; }

        public IEnumerable<IRibbonTab> Tabs => this;

        public new IRibbonTab this[int index] => base[index];

        public void RemoveAll()
        {
            base.Clear();
        }

        public new void Add(IRibbonTab tab)
        {
            base.Add(tab);
        }

        public new void Remove(IRibbonTab tab)
        {
            base.Remove(tab);
        }

        public String Label { get; set; }

        public Object ToolTip { get; set; }
    }
}
