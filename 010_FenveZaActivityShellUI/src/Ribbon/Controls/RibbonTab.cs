using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    /// <summary>
    /// A ribbon tab showing its groups side by side. Name identifies the tab (the ribbon manager keys
    /// its tabs by it) and is the Label until it is set.
    /// </summary>
    [Export(typeof(IRibbonTab))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RibbonTab : Tab, IRibbonTab
    {
        private readonly System.Windows.Controls.StackPanel _groups = new System.Windows.Controls.StackPanel { Orientation = Orientation.Horizontal };
        private string _name;

        public RibbonTab()
        {
            Content = _groups;
        }

        /// <summary>
        /// Kept apart from the element's Name, which only takes identifiers.
        /// </summary>
        string IRibbonTab.Name
        {
            get { return _name ?? Label; }
            set { _name = value; }
        }

        public IEnumerable<IRibbonGroup> Groups => _groups.Children.OfType<IRibbonGroup>();

        public object AssociatedObject { get; set; }

        public void Add(IRibbonGroup Group)
        {
            _groups.Children.Add((UIElement)Group);
        }

        public void Remove(IRibbonGroup Group)
        {
            _groups.Children.Remove((UIElement)Group);
        }
    }
}
