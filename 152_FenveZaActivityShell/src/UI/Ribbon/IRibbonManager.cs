using System.Collections.Generic;
using FenveZa.ActivityShell.Contracts.UI.Ribbon;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    /// <summary>
    /// Tabs and ContextTabs are keyed by string, so adding two entries under the same key can
    /// clash.
    /// </summary>
    public interface IRibbonManager
    {
        IApplicationMenu ApplicationMenu { get; }
        IDictionary<string, IRibbonTab> Tabs { get; }
        IDictionary<string, IRibbonContextTabCollection> ContextTabs { get; }
        IRibbonTab SelectedTab { get; set; }
        bool IsMinimised { get; set; }

        /// <summary>
        /// At start of day we must only call this once, then we can re-use, insert and remove as much as we like
        /// </summary>
        void Initialise(object ribbon);
        /// <summary>
        /// When activate is true, the added tab becomes the selected tab.
        /// </summary>
        void Add(IRibbonTab tab, bool activate = true);
        void Add(IRibbonContextTabCollection collection, bool activate = true);
        /// <summary>
        /// Places the tab at the given position instead of appending it.
        /// </summary>
        void Insert(IRibbonTab tab, int index);
        void Insert(IRibbonContextTabCollection collection, int index);
        void Remove(IRibbonContextTabCollection collection);
        void Remove(IRibbonTab tab);
        /// <summary>
        /// DisplayObjectContextTabs and RemoveObjectContextTabs are a pair; call Remove with the
        /// same provider that was displayed.
        /// </summary>
        void DisplayObjectContextTabs(IRibbonContextTabProvider tabProvider, bool activate = true);
        void RemoveObjectContextTabs(IRibbonContextTabProvider tabProvider);
        /// <summary>
        /// AddObjectTabs and RemoveObjectTabs are a pair and take the same object.
        /// </summary>
        void AddObjectTabs(object objectTab, bool activate = true);
        void RemoveObjectTabs(object objectTab);
    }
}
