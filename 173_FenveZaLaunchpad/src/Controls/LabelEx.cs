/*
 * A Label whose text is drawn with a chosen GDI+ text rendering hint, ClearType grid fitting
 * unless changed. The hint is applied to the paint Graphics just before the base Label draws.
 */
namespace FenveZa.Launchpad.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Text;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    [DefaultBindingProperty("Text"), ComVisible(true), DefaultProperty("Text"), ClassInterface(ClassInterfaceType.AutoDispatch), Designer("System.Windows.Forms.Design.LabelDesigner, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), ToolboxItem("System.Windows.Forms.Design.AutoSizeToolboxItem,System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class LabelEx : Label
    {
        [Category("Appearance"), Browsable(true), Description("Determines the rendering mode for the control."), ReadOnly(false), DefaultValue(TextRenderingHint.ClearTypeGridFit)]
        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.ClearTypeGridFit;

        protected override void OnPaint(PaintEventArgs pe)
        {
            // The hint is set on every paint, so a new value takes effect at the next repaint.
            // Setting the property does not invalidate the control.
            pe.Graphics.TextRenderingHint = this.TextRenderingHint;
            base.OnPaint(pe);
        }
    }
}
