/*
 * Splits a monitor collection into two bound lists, DeviceMonitors and ParameterMonitors, and
 * keeps them in step with it. Assigning MonitorCollection unhooks and stops the previous
 * collection, then hooks and starts the new one. It takes Device from the new collection when that
 * is a DeviceMonitorCollection, and refreshes both lists. Later changes to the collection, raised
 * on any thread, are marshalled to the UI thread before the lists are updated.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Devices;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Services.Devices.Monitors;

namespace FenveZa.Setup.Workspaces.DriveSetup.Monitoring
{
    /// <summary>
    /// Shows a drive's monitors: the drive state monitors on the left and the parameter monitors in the
    /// strip the user configures on the right. Setting a collection starts it and stops the one before.
    /// </summary>
    public partial class MonitoringPanel : UserControl
    {
        public static readonly DependencyProperty MonitorCollectionProperty = DependencyProperty.Register(
            "MonitorCollection", typeof(IMonitorCollection), typeof(MonitoringPanel), new PropertyMetadata(null, OnMonitorCollectionChanged));

        public static readonly DependencyProperty DeviceProperty = DependencyProperty.Register(
            "Device", typeof(IDevice), typeof(MonitoringPanel), new PropertyMetadata(null));

        public IMonitorCollection MonitorCollection
        {
            get => (IMonitorCollection)GetValue(MonitorCollectionProperty);
            set => SetValue(MonitorCollectionProperty, value);
        }

        public IDevice Device
        {
            get => (IDevice)GetValue(DeviceProperty);
            set => SetValue(DeviceProperty, value);
        }

        /// <summary>The monitors other than parameter monitors.</summary>
        public ObservableCollection<IMonitor> DeviceMonitors { get; } = new ObservableCollection<IMonitor>();

        public ObservableCollection<ParameterMonitor> ParameterMonitors { get; } = new ObservableCollection<ParameterMonitor>();

        public MonitoringPanel()
        {
            InitializeComponent();
            // Only Root gets this control as its data context; the panel's own DataContext is left
            // to its host.
            Root.DataContext = this;
        }

        private static void OnMonitorCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (MonitoringPanel)d;
            if (e.OldValue is IMonitorCollection oldCollection)
            {
                // Only collections that raise change notifications are followed; any other
                // collection is read only at assignment.
                if (oldCollection is INotifyCollectionChanged oldNotify)
                    oldNotify.CollectionChanged -= panel.OnCollectionChanged;
                oldCollection.StopMonitoring();
            }

            if (e.NewValue is IMonitorCollection newCollection)
            {
                if (newCollection is INotifyCollectionChanged newNotify)
                    newNotify.CollectionChanged += panel.OnCollectionChanged;
                newCollection.StartMonitoring();
            }

            // Any other kind of collection, or null, clears Device.
            panel.Device = (e.NewValue as DeviceMonitorCollection)?.Device;
            panel.Refresh();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Collections bound to the UI must be changed on its thread, so a change raised
            // elsewhere is run there synchronously.
            if (Dispatcher.CheckAccess())
                Refresh();
            else
                Dispatcher.Invoke(Refresh);
        }

        private void Refresh()
        {
            // A null collection empties both lists.
            var monitors = MonitorCollection?.ToList() ?? new System.Collections.Generic.List<IMonitor>();
            // Device monitors are rebuilt from scratch on every refresh.
            DeviceMonitors.Clear();
            foreach (var monitor in monitors.Where(m => !(m is ParameterMonitor)))
                DeviceMonitors.Add(monitor);

            // Parameter monitors are reconciled instead: those no longer present are removed and
            // new ones are appended, so monitors still present keep their place in the strip.
            // Example: with {a, b} shown and {b, c} in the collection, a is removed and c added,
            // giving {b, c}. ToList copies each difference before the list is changed.
            foreach (var monitor in ParameterMonitors.Except(monitors.OfType<ParameterMonitor>()).ToList())
                ParameterMonitors.Remove(monitor);
            // Except works as a set, so a monitor listed twice in the collection is added once.
            foreach (var monitor in monitors.OfType<ParameterMonitor>().Except(ParameterMonitors).ToList())
                ParameterMonitors.Add(monitor);
        }
    }
}
