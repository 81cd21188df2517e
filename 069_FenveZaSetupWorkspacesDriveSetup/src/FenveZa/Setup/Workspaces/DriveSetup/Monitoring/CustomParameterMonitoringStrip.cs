/*
 * A WPF control that shows a strip of parameter monitors for the device and lets the user pick
 * which parameters it watches. It keeps its bound Monitors collection in step with the
 * MonitorCollection of the MonitoringPanel found by FindParent. ConfigureStrip runs in a fixed
 * order: stop every monitor, show the config dialog, drop monitors whose parameter was not chosen,
 * add monitors for newly chosen parameters, then start them all again. Replacing the Monitors
 * property itself stops the old collection's monitors and starts the new one's through
 * OnMonitorsChanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Services.Devices.Monitors;

namespace FenveZa.Setup.Workspaces.DriveSetup.Monitoring
{
    public partial class CustomParameterMonitoringStrip : DeviceControlBase
    {
        /// <summary>
        /// A dependency property, so Monitors can be bound. Each change to it runs
        /// OnMonitorsChanged.
        /// </summary>
        public static readonly DependencyProperty MonitorsProperty = DependencyProperty
            .Register(
                "Monitors",
                typeof(ObservableCollection<ParameterMonitor>),
                typeof(CustomParameterMonitoringStrip),
                new PropertyMetadata(OnMonitorsChanged));

        /// <summary>
        /// A plain CLR property rather than a dependency property, so it cannot be the target of a
        /// data binding. Its value is passed to the dialog as the limit on how many parameters can
        /// be chosen.
        /// </summary>
        private int _maxNumberOfMonitorParameters;

        public ICommand ConfigureStripCommand { get; private set; }

        public ObservableCollection<ParameterMonitor> Monitors
        {
            get => (ObservableCollection<ParameterMonitor>)GetValue(MonitorsProperty);
            set => SetValue(MonitorsProperty, value);
        }

        public int MaxNumberOfMonitorParameters
        {
            get => _maxNumberOfMonitorParameters;
            set => _maxNumberOfMonitorParameters = value;
        }

        /// <summary>
        /// Makes WPF look up this control's default style by its own type, so its template comes
        /// from a theme resource instead of the base class's.
        /// </summary>
        static CustomParameterMonitoringStrip()
        {
            FrameworkElement
                .DefaultStyleKeyProperty
                .OverrideMetadata(typeof(CustomParameterMonitoringStrip), new FrameworkPropertyMetadata(typeof(CustomParameterMonitoringStrip)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The command is created here, not in a constructor, so it stays null until the
            // template is applied. Raising the change notification lets bindings that already read
            // null pick up the new command.
            ConfigureStripCommand = new DelegateCommand(ConfigureStrip);
            OnPropertyChanged(nameof(ConfigureStripCommand));
        }

        /// <summary>
        /// Stopping first means no monitor runs while the dialog edits the selection. Removal runs
        /// before adding, so the ParameterMonitor snapshot in AddNewMonitors holds only the
        /// parameters that were kept.
        /// </summary>
        public void ConfigureStrip()
        {
            StopAllMonitors(Monitors);

            var newMonitors = ShowConfigDialog(Monitors);

            RemoveOldMonitors(newMonitors);

            AddNewMonitors(newMonitors);

            StartAllMonitors(Monitors);
        }

        /// <summary>
        /// Monitors already in the Monitoring state are skipped, so none is started twice.
        /// </summary>
        private void StartAllMonitors(ObservableCollection<ParameterMonitor> monitors)
        {
            foreach (ParameterMonitor monitor in monitors)
            {
                if (monitor.State != MonitorState.Monitoring)
                {
                    monitor.StartMonitoring();
                }
            }
        }

        /// <summary>
        /// Every monitor not already Idle is stopped; Idle ones are left untouched.
        /// </summary>
        private void StopAllMonitors(ObservableCollection<ParameterMonitor> monitors)
        {
            foreach (ParameterMonitor monitor in monitors)
            {
                if (monitor.State != MonitorState.Idle)
                {
                    monitor.StopMonitoring();
                }
            }
        }

        /// <summary>
        /// The dialog is built for this control's Device. The returned collection is only used to
        /// compare parameters; AddNewMonitors creates its own ParameterMonitor instances rather
        /// than reusing these.
        /// </summary>
        private ObservableCollection<ParameterMonitor> ShowConfigDialog(
            ObservableCollection<ParameterMonitor> parameterMonitors)
        {
            var configDialog = new CustomParameterMonitorConfigDialog(Device);

            return configDialog
                .ConfigureMonitoringParameters(MaxNumberOfMonitorParameters, parameterMonitors);
        }

        /// <summary>
        /// Values that are not an ObservableCollection&lt;ParameterMonitor&gt;, null included,
        /// become null, so ConfigureNewMonitors skips that side. For example, setting Monitors from
        /// collection A to null stops A's monitors and starts nothing.
        /// </summary>
        private static void OnMonitorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CustomParameterMonitoringStrip monitoringStrip)
            {
                ObservableCollection<ParameterMonitor>? oldMonitors = null;
                ObservableCollection<ParameterMonitor>? newMonitors = null;

                if (e.OldValue is ObservableCollection<ParameterMonitor>)
                {
                    oldMonitors = (ObservableCollection<ParameterMonitor>)e.OldValue;
                }

                if (e.NewValue is ObservableCollection<ParameterMonitor>)
                {
                    newMonitors = (ObservableCollection<ParameterMonitor>)e.NewValue;
                }

                monitoringStrip.ConfigureNewMonitors(oldMonitors, newMonitors);
            }
        }

        private void ConfigureNewMonitors(ObservableCollection<ParameterMonitor>? oldMonitors, ObservableCollection<ParameterMonitor>? newMonitors)
        {
            if (oldMonitors != null)
            {
                StopAllMonitors(oldMonitors);
            }

            if (newMonitors != null)
            {
                StartAllMonitors(newMonitors);
            }
        }

        private void UpdateMonitorCollection(
            ObservableCollection<ParameterMonitor> newMonitors)
        {
            var parentMonitoringPanel = FindParent<MonitoringPanel>(this);
            var monitoringCollection = parentMonitoringPanel?.MonitorCollection as MonitorCollection;

            if (monitoringCollection is not null)
            {
                var oldMonitors = new ObservableCollection<ParameterMonitor>();

                foreach (IMonitor monitor in monitoringCollection)
                {
                    if (monitor is ParameterMonitor parameterMonitor)
                    {
                        oldMonitors.Add(parameterMonitor);
                    }
                }

                // iterate over the monitor collection of the drive
                for (var i = monitoringCollection.Count - 1; i >= 0; i--)
                {
                    // Check if the monitor is a parameter monitor
                    if (monitoringCollection[i] is ParameterMonitor parameterMonitor)
                    {
                        if (!HasParameterMonitored(newMonitors, parameterMonitor.Parameter))
                        {
                            Monitors.Remove(parameterMonitor);
                            monitoringCollection.RemoveAt(i);
                        }
                    }
                }

                foreach (ParameterMonitor newParameterMonitor in newMonitors)
                {
                    if (!HasParameterMonitored(oldMonitors, newParameterMonitor.Parameter))
                    {
                        monitoringCollection.Add(new ParameterMonitor(newParameterMonitor.Parameter));
                    }
                }
            }
        }

        /// <summary>
        /// If FindParent yields no panel, or its MonitorCollection is not a MonitorCollection,
        /// nothing is added. Otherwise a chosen parameter gets a new monitor only when no
        /// ParameterMonitor in the panel already watches it. For example, if the panel holds P1 and
        /// P2 and the dialog returns P2 and P3, only P3 is added.
        /// </summary>
        private void AddNewMonitors(
            ObservableCollection<ParameterMonitor> newMonitors)
        {
            var parentMonitoringPanel = FindParent<MonitoringPanel>(this);
            var monitoringCollection = parentMonitoringPanel?.MonitorCollection as MonitorCollection;

            if (monitoringCollection is not null)
            {
                // The snapshot is taken before any addition and holds only ParameterMonitor
                // entries; other monitor kinds in the panel collection are ignored.
                var oldMonitors = new ObservableCollection<ParameterMonitor>();

                foreach (IMonitor monitor in monitoringCollection)
                {
                    if (monitor is ParameterMonitor parameterMonitor)
                    {
                        oldMonitors.Add(parameterMonitor);
                    }
                }

                foreach (ParameterMonitor newParameterMonitor in newMonitors)
                {
                    if (!HasParameterMonitored(oldMonitors, newParameterMonitor.Parameter))
                    {
                        var addedMonitor = new ParameterMonitor(newParameterMonitor.Parameter);
                        // The same instance goes into both collections, so later removal by
                        // reference finds it in each.
                        Monitors.Add(addedMonitor);
                        monitoringCollection.Add(addedMonitor);
                    }
                }
            }
        }

        /// <summary>
        /// Runs under the same panel lookup as AddNewMonitors and does nothing when that lookup
        /// fails.
        /// </summary>
        private void RemoveOldMonitors(ObservableCollection<ParameterMonitor> newMonitors)
        {
            var parentMonitoringPanel = FindParent<MonitoringPanel>(this);
            var monitoringCollection = parentMonitoringPanel?.MonitorCollection as MonitorCollection;

            if (monitoringCollection is not null)
            {
                // iterate over the monitor collection of the drive
                for (var i = monitoringCollection.Count - 1; i >= 0; i--)
                {
                    // Check if the monitor is a parameter monitor
                    if (monitoringCollection[i] is ParameterMonitor parameterMonitor)
                    {
                        // Entries that are not ParameterMonitors, such as status or alarm
                        // monitors, never reach this check and stay in the collection.
                        if (!HasParameterMonitored(newMonitors, parameterMonitor.Parameter))
                        {
                            Monitors.Remove(parameterMonitor);
                            monitoringCollection.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is a linear scan with ==. Because IParameter is an interface type, == compares
        /// references, so two distinct parameter objects never match. An empty collection returns
        /// false.
        /// </summary>
        private bool HasParameterMonitored(
            ObservableCollection<ParameterMonitor> parameterMonitorCollection,
            IParameter monitorParameter)
        {
            foreach (ParameterMonitor parameterMonitor in parameterMonitorCollection)
            {
                if (parameterMonitor.Parameter == monitorParameter)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
