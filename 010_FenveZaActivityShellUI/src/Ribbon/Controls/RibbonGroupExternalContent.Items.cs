namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    /// <summary>
    /// The group's IRibbonGroup members: controls go straight into the group's items.
    /// </summary>
    public partial class RibbonGroupExternalContent
    {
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
