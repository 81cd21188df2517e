using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    /// <summary>
    /// A ribbon group: its controls are the group's items. The plain group shows no image, so ImageUri
    /// is only kept.
    /// </summary>
    [Export(typeof(IRibbonGroup))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RibbonGroup : Group, IRibbonGroup
    {
        public IEnumerable<IRibbonItem> Controls => this.Items.OfType<IRibbonItem>();

        public Uri ImageUri { get; set; }

        public void Add(IRibbonItem Control)
        {
            this.Items.Add(Control);
        }

        public void Insert(IRibbonItem Control, int Position)
        {
            this.Items.Insert(Position, Control);
        }

        public void Remove(IRibbonItem Control)
        {
            this.Items.Remove(Control);
        }
    }
}
