/*
 * Ribbon group exported through MEF as IRibbonExternalContent, with a new instance per import,
 * that holds outside content as its items inside a Grid panel built in the constructor.
 */
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    [Export(typeof(IRibbonExternalContent))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class RibbonGroupExternalContent : Group, IRibbonExternalContent
    {
        public Object Content
        {
            // Reads item 0, so content must have been set first.
            get
            {
                return this.Items.GetItemAt(0);
            }
            set
            {
                // Adds rather than replaces: after two sets the getter still returns the first
                // value.
                this.Items.Add(value);
            }
        }
        public IEnumerable<IRibbonItem> Controls
        {
            get;
        }

        public Uri ImageUri
        {
            get;
            set;
        }

        public RibbonGroupExternalContent()
        {
            // A Grid without row or column definitions places every item in the same cell.
            FrameworkElementFactory panelFactory = new FrameworkElementFactory(typeof(Grid));
            panelFactory.SetValue(Control.BackgroundProperty, new SolidColorBrush(Colors.Aquamarine));
            panelFactory.SetValue(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch);
            this.ItemsPanel = new ItemsPanelTemplate(panelFactory);
        }

        Object IRibbonItem.ToolTip
        {
            get
            {
                // Forwarded to the WPF ToolTip so both views share one value.
                return base.ToolTip;
            }
            set
            {
                base.ToolTip = value;
            }
        }
    }
}
