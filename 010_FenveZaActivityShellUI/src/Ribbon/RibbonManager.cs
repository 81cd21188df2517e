using FenveZa.ActivityShell.Contracts.UI.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    /// <summary>
    /// Shows tabs on the main frame's ribbon. Tabs are keyed by their Name and context tab
    /// collections by their Label; a later entry under the same key replaces the earlier one in
    /// the dictionary. Object tabs are the tabs an object provides as IRibbonTabCollectionProvider
    /// or IRibbonTabProvider; context tabs are a provider's ContextTab collection, shown again
    /// whenever the provider's content changes.
    /// </summary>
    [Export(typeof(IRibbonManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RibbonManager : IRibbonManager
    {
        [Import(AllowDefault = true)]
        private IApplicationMenuFactory _applicationMenuFactory;

        private QuaneniaSoftware.Windows.Controls.Ribbon.Ribbon _ribbon;
        private readonly Dictionary<object, List<IRibbonTab>> _objectTabs = new Dictionary<object, List<IRibbonTab>>();
        private readonly Dictionary<IRibbonContextTabProvider, IRibbonContextTabCollection> _providerTabs = new Dictionary<IRibbonContextTabProvider, IRibbonContextTabCollection>();
        private readonly Dictionary<IRibbonContextTabProvider, EventHandler> _providerHandlers = new Dictionary<IRibbonContextTabProvider, EventHandler>();

        public IApplicationMenu ApplicationMenu { get; private set; }

        public IDictionary<string, IRibbonTab> Tabs { get; } = new Dictionary<string, IRibbonTab>();

        public IDictionary<string, IRibbonContextTabCollection> ContextTabs { get; } = new Dictionary<string, IRibbonContextTabCollection>();

        public IRibbonTab SelectedTab
        {
            get { return _ribbon.SelectedItem as IRibbonTab; }
            set { _ribbon.SelectedItem = value; }
        }

        public bool IsMinimised
        {
            get { return _ribbon.IsMinimized; }
            set { _ribbon.IsMinimized = value; }
        }

        /// <summary>
        /// Takes the main frame's ribbon; the application menu comes from the application menu
        /// factory, when there is one.
        /// </summary>
        public void Initialise(object ribbon)
        {
            if (_ribbon != null)
            {
                throw new InvalidOperationException("The ribbon manager is already initialised.");
            }
            _ribbon = (QuaneniaSoftware.Windows.Controls.Ribbon.Ribbon)ribbon;
            ApplicationMenu = _applicationMenuFactory?.CreateApplicationMenu();
        }

        public void Add(IRibbonTab tab, bool activate = true)
        {
            Insert(tab, _ribbon.Tabs.Count);
            if (activate)
            {
                SelectedTab = tab;
            }
        }

        public void Insert(IRibbonTab tab, int index)
        {
            if (tab.Name != null)
            {
                Tabs[tab.Name] = tab;
            }
            _ribbon.Tabs.Insert(index, tab);
        }

        public void Remove(IRibbonTab tab)
        {
            _ribbon.Tabs.Remove(tab);
            if (tab.Name != null && Tabs.TryGetValue(tab.Name, out var keyed) && keyed == tab)
            {
                Tabs.Remove(tab.Name);
            }
        }

        public void Add(IRibbonContextTabCollection collection, bool activate = true)
        {
            Insert(collection, _ribbon.Tabs.Count);
            if (activate && collection.Tabs.Any())
            {
                SelectedTab = collection.Tabs.First();
            }
        }

        /// <summary>
        /// The collection's tabs go in at the index in their order, in the collection's color.
        /// </summary>
        public void Insert(IRibbonContextTabCollection collection, int index)
        {
            if (collection.Label != null)
            {
                ContextTabs[collection.Label] = collection;
            }
            collection.IsActive = true;
            foreach (var tab in collection.Tabs)
            {
                if (tab is Control control)
                {
                    control.Background = new SolidColorBrush(collection.Color);
                }
                _ribbon.Tabs.Insert(index++, tab);
            }
        }

        public void Remove(IRibbonContextTabCollection collection)
        {
            foreach (var tab in collection.Tabs)
            {
                _ribbon.Tabs.Remove(tab);
            }
            collection.IsActive = false;
            if (collection.Label != null && ContextTabs.TryGetValue(collection.Label, out var keyed) && keyed == collection)
            {
                ContextTabs.Remove(collection.Label);
            }
        }

        /// <summary>
        /// Replaces the tabs shown for the provider by its current ContextTab (none when it has
        /// none).
        /// </summary>
        public void DisplayObjectContextTabs(IRibbonContextTabProvider tabProvider, bool activate = true)
        {
            if (_providerTabs.TryGetValue(tabProvider, out var shown) && shown != null)
            {
                Remove(shown);
            }
            if (!_providerHandlers.ContainsKey(tabProvider))
            {
                EventHandler handler = (s, e) => DisplayObjectContextTabs(tabProvider, false);
                _providerHandlers[tabProvider] = handler;
                tabProvider.ContentChanged += handler;
            }
            var collection = tabProvider.ContextTab;
            _providerTabs[tabProvider] = collection;
            if (collection != null)
            {
                Add(collection, activate);
            }
        }

        public void RemoveObjectContextTabs(IRibbonContextTabProvider tabProvider)
        {
            if (_providerHandlers.TryGetValue(tabProvider, out var handler))
            {
                tabProvider.ContentChanged -= handler;
                _providerHandlers.Remove(tabProvider);
            }
            if (_providerTabs.TryGetValue(tabProvider, out var shown) && shown != null)
            {
                Remove(shown);
            }
            _providerTabs.Remove(tabProvider);
        }

        /// <summary>
        /// Adds the object's tabs after the others (again if already shown); with activate, the
        /// first of them is selected.
        /// </summary>
        public void AddObjectTabs(object objectTab, bool activate = true)
        {
            RemoveObjectTabs(objectTab);
            var tabs = ((objectTab as IRibbonTabCollectionProvider)?.RibbonTabCollection?.Tabs
                ?? new[] { (objectTab as IRibbonTabProvider)?.Tab }.Where(t => t != null)).ToList();
            _objectTabs[objectTab] = tabs;
            foreach (var tab in tabs)
            {
                Add(tab, false);
            }
            if (activate && tabs.Count > 0)
            {
                SelectedTab = tabs[0];
            }
        }

        public void RemoveObjectTabs(object objectTab)
        {
            if (_objectTabs.TryGetValue(objectTab, out var tabs))
            {
                tabs.ForEach(Remove);
                _objectTabs.Remove(objectTab);
            }
        }
    }
}
