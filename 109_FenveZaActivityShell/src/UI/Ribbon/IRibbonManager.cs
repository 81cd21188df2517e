/*
 * Contract for the owner of the ribbon. It holds the application menu, the selected tab, the
 * minimised flag and two string-keyed dictionaries, one for tabs and one for context tab
 * collections. Either kind can be added, inserted by index or removed. Tabs can also come from an
 * IRibbonContextTabProvider or from any object.
 */
using System.Collections.Generic;
using FenveZa.ActivityShell.Contracts.UI.Ribbon;

#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonManager
    {
        #region Public Properties

        IApplicationMenu ApplicationMenu { get; set; }

        IDictionary<string, IRibbonTab> Tabs { get; }

        IDictionary<string, IRibbonContextTabCollection> ContextTabs { get; }

        IRibbonTab SelectedTab { get; set; }

        bool IsMinimised { get; set; }

        #endregion

        #region Public Methods

        void Initialise(object ribbon);

        /// <summary>
        /// The activate flag defaults to true, so a plain Add call also asks for the new tab to be
        /// activated.
        /// </summary>
        void Add(IRibbonTab tab, bool activate = true);

        void Add(IRibbonContextTabCollection collection, bool activate = true);

        void Insert(IRibbonTab tab, int index);

        void Insert(IRibbonContextTabCollection collection, int index);

        void Remove(IRibbonContextTabCollection collection);

        void Remove(IRibbonTab tab);

        void DisplayObjectContextTabs(IRibbonContextTabProvider tabProvider, bool activate = true);

        void RemoveObjectContextTabs(IRibbonContextTabProvider tabProvider);

        void AddObjectTabs(object objectTab, bool activate = true);

        void RemoveObjectTabs(object objectTab);

        #endregion
    }
}
