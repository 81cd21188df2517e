using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using FenveZa.Devices;
using FenveZa.Setup.Services.Devices.Proxies;

namespace FenveZa.Setup.Monitoring
{
    /// <summary>
    /// A base collection of devices based on observable collection that is used by the
    /// performance monitor
    /// Calls stop and start monitoring as appropriate
    /// </summary>
    public abstract class MonitorCollection 
        : ObservableCollection<IMonitor>, IMonitorCollection
    {
        /// <summary>
        /// Backing fields for State, Layout and Dock. Each setter compares against its field so
        /// PropertyChanged is raised only on a real change.
        /// </summary>
        MonitorLayout _layout;
        MonitorState _state;
        Dock _dock;
        #region Public methods

        /// <summary>
        /// Persists the collection. The bool result reports success to the caller.
        /// </summary>
        public abstract bool Save();

        /// <summary>
        /// The current monitoring state of the collection
        /// </summary>
        public MonitorState State
        {
            get { return _state; }
            // State is set only by StartMonitoring and StopMonitoring, so the collection's state
            // always reflects the last whole-collection call, not individual items.
            private set
            {
                // Skipping equal values prevents redundant PropertyChanged notifications to bound
                // UI.
                if (value == _state) return;
                _state = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The layout of the display of the collection
        /// </summary>
        public MonitorLayout Layout
        {
            get { return _layout; }
            set
            {
                if (value == _layout) return;
                _layout = value;
                OnPropertyChanged();
            }
        }

        public Dock Dock
        {
            get { return _dock; }
            set
            {
                if (value == _dock) return;
                _dock = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Ensures that items added to the collection start monitoring, and items removed
        /// from the collection stop monitoring
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch(e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    //if we are not inactive, monitor the new collection members
                    if (State != MonitorState.Inactive)
                    {
                        // Any state other than Inactive, including Timeout, starts monitoring new
                        // items. An item added while inactive stays idle until StartMonitoring is
                        // called.
                        foreach (var item in e.NewItems.OfType<IMonitor>())
                            item.StartMonitoring();
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // A removed item is stopped so it does not keep monitoring after it leaves the
                    // collection.
                    foreach (var item in e.OldItems.OfType<IMonitor>())
                        item.StopMonitoring();
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // Stops whatever is in Items at the time of the reset notification.
                    foreach (var item in Items)
                    {
                        item.StopMonitoring();
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
                // Move leaves the monitoring of the affected items untouched.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    foreach (var item in e.OldItems.OfType<IMonitor>())
                        item.StopMonitoring();
                    if (State != MonitorState.Inactive)
                    {
                        foreach (var item in e.NewItems.OfType<IMonitor>())
                            item.StartMonitoring();
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
            }

            // Base notification is raised last, so observers see added items already started and
            // removed items already stopped.
            base.OnCollectionChanged(e);
        }

        protected override void ClearItems()
        {
            foreach (var item in Items)
                item.StopMonitoring();
            base.ClearItems();
        }

        /// <summary>
        /// Start monitoring
        /// </summary>
        public virtual void StartMonitoring()
        {
            // Items are started first and State becomes Active afterwards. Items added during the
            // loop are therefore handled by the Active-or-Timeout rule.
            foreach(var item in Items)
            {
                item.StartMonitoring();
            }
            State = MonitorState.Active;
        }

        /// <summary>
        /// Stop monitoring
        /// </summary>
        public virtual void StopMonitoring()
        {
            foreach (var item in Items)
            {
                item.StopMonitoring();
            }

            // Set to Inactive after all items have stopped, so later additions are not started.
            State = MonitorState.Inactive;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this with no
        /// arguments.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    /// <summary>
    /// A monitor of a single IDevice.
    /// </summary>
    public interface IDeviceMonitor : IMonitor
    {
        IDevice Device { get; }
    }

    /// <summary>
    /// Specifies the interface of an item that can be monitored
    /// </summary>
    public interface IMonitor : System.ComponentModel.INotifyPropertyChanged
    {
        MonitorState State { get; }

        MonitorLayout Layout { get; set; }

        Dock Dock { get; set; }

        void StartMonitoring();

        void StopMonitoring();
    }

    /// <summary>
    /// Specifies the interface of a collection of IMonitor implementations
    /// </summary>
    public interface IMonitorCollection : System.Collections.Generic.IList<IMonitor>,
                                          IMonitor
    {
        bool Save();
    }

    /// <summary>
    /// Lists the states of a Performance monitor collection
    /// </summary>
    public enum MonitorState
    {
        /// <summary>
        /// Inactive is the only state in which newly added items are not started.
        /// </summary>
        Inactive,
        Active,
        /// <summary>
        /// Timeout counts as not inactive for starting new items.
        /// </summary>
        Timeout,
        NotActive,
        Running,
        Ready,
        Monitoring,
        Idle,
        Failed,
    }

    /// <summary>
    /// Controls the appearance of the entry in the monitor window
    /// </summary>
    public enum MonitorLayout
    {
        /// <summary>
        /// Collapsed and Default share the value 0, so they are indistinguishable at run time.
        /// Setting Layout from one to the other raises no change notification.
        /// </summary>
        Collapsed = 0,
        /// <summary>
        /// Compact sits below the zero value and Large above it.
        /// </summary>
        Compact = -1,
        Default = 0,
        Large = 1,
        /// <summary>
        /// Shown as its text alone (the drive setup workspace's nameplate monitor).
        /// </summary>
        TextOnly = 2,
    }
}
