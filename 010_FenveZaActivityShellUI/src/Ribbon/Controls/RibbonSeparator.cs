/*
 * Ribbon separator exported through MEF with a new instance per import; it exposes its spacing as
 * half its width and forwards the ribbon tooltip to the WPF one.
 */
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using System.ComponentModel.Composition;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    [Export(typeof(IRibbonSeparator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RibbonSeparator : Separator, IRibbonSeparator
    {
        public double HorizontalSpacing
        {
            get
            {
                // Width 8 gives a spacing of 4; setting 4 restores width 8.
                return this.Width / 2;
            }
            set
            {
                this.Width = value * 2;
            }
        }

        public RibbonSeparator() : base()
        {
        }
        object IRibbonItem.ToolTip
        {
            get
            {
                return base.ToolTip;
            }
            set
            {
                base.ToolTip = value;
            }
        }
    }
}
