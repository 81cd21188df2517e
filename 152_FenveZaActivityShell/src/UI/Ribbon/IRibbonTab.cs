using System.Collections.Generic;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    /// <summary>
    /// Name identifies the tab, while Label is the text shown on it.
    /// </summary>
    public interface IRibbonTab : IRibbonItem
    {
        string Name { get; set; }
        IEnumerable<IRibbonGroup> Groups { get; }

        void Add(IRibbonGroup Group);
        void Remove(IRibbonGroup Group);
        
        /// <summary>
        /// An exposed AssociatedObect property to allow for association with ribbon tabs to an object that may be, for example,
        /// a device.
        /// </summary>
        object AssociatedObject { get; set; }
    }
}
