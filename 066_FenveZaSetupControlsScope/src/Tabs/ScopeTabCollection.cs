/*
 * Builds and tracks the fixed set of scope tabs. Default clears the collection and adds eight tab
 * instances in order. It then hands each tab the same device and scope definition, lays out
 * channel tabs horizontally and selects the first tab. SelectedTab and the helpers raise
 * PropertyChanged through the inherited ObservableCollection event, so bindings see selection
 * changes as well as item changes.
 */
using FenveZa.Setup.Controls.Scope.Tabs.Tuning;
using Logger = NLog.ILogger;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FenveZa.Setup.Controls.Scope.Tabs
{
    public class ScopeTabCollection : ObservableCollection<ScopeTab>
    {
        protected static Logger Logger = LogManager.GetCurrentClassLogger();

        private ScopeTab _selectedTab;

        public ScopeTab SelectedTab
        {
            get
            {
                return _selectedTab;
            }

            set
            {
                if (Equals(value, _selectedTab))
                {
                    return;
                }

                _selectedTab = value;
                OnPropertyChanged();
            }
        }

        public ScopeTabCollection Default(ChannelDevice device, ScopeDefinition definition, bool exportMode = false)
        {
            // Clearing first lets Default be called again on the same instance without duplicating
            // tabs.
            Clear();

            // One try wraps all eight adds. If a constructor throws, the tabs added before it
            // stay, the rest are skipped, and the error is only logged.
            try
            {
                Add(new AnalogChannelsTab());
                Add(new DigitalChannelsTab());
                Add(new MathChannelsTab());
                Add(new PlotSettingsTab());
                Add(new CursorsTab());
                Add(new TriggersTab());
                Add(new SaveExportTab(exportMode));
                Add(new NotesTab());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            foreach (var child in this)
            {
                // Failures are logged per tab, so one failing tab does not stop the others from
                // getting the device and definition.
                try
                {
                    child.ChannelDevice = device;
                    child.ScopeDefinition = definition;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }

                var multiChannelTab = child as IChannelTab;
                if (multiChannelTab != null)
                {
                    multiChannelTab.Orientation = System.Windows.Controls.Orientation.Horizontal;
                }
            }

            // Null when every add failed and the collection is empty.
            SelectedTab = this.FirstOrDefault();

            // Returns the same instance so the call can be chained after construction.
            return this;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false and raises nothing when the default equality comparer finds the value
        /// unchanged. Otherwise it stores the value and notifies under the caller's property name.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

    }

}
