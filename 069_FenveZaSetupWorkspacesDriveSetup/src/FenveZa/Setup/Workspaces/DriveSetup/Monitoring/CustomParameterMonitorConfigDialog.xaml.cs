/*
 * A modal dialog edits a separate collection of monitors. ConfigureMonitoringParameters copies the
 * given monitors into Monitors, records the cap and shows the window. OnAdd and OnRemove change
 * only Monitors, and OnOk decides which collection the caller gets back.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using FenveZa.Devices;
using FenveZa.Setup.Controls.Parameters;
using FenveZa.Setup.Services.Devices.Monitors;

namespace FenveZa.Setup.Workspaces.DriveSetup.Monitoring
{
    /// <summary>
    /// Lets the user choose the parameters of the device (or of a device in its slots) that the monitoring
    /// strip shows, up to a maximum. OK gives the chosen list; Cancel gives the list it was shown.
    /// </summary>
    public partial class CustomParameterMonitorConfigDialog : Window
    {
        /// <summary>
        /// Cap on Monitors.Count that OnAdd enforces. It stays zero until
        /// ConfigureMonitoringParameters sets it, so adds are refused before that call.
        /// </summary>
        private int _maximum;

        public CustomParameterMonitorConfigDialog(IDevice device)
        {
            Device = device;
            InitializeComponent();
            Root.DataContext = this;
        }

        public IDevice Device { get; }

        public ObservableCollection<ParameterMonitor> Monitors { get; } = new ObservableCollection<ParameterMonitor>();

        public ParameterMonitor SelectedMonitor { get; set; }

        public ParameterSelection Selection { get; set; }

        public ObservableCollection<ParameterMonitor> ConfigureMonitoringParameters(int maximum,
            ObservableCollection<ParameterMonitor> parameterMonitors)
        {
            _maximum = maximum;
            foreach (var monitor in parameterMonitors)
                Monitors.Add(monitor);

            // ShowDialog is true only after OnOk sets DialogResult; any other close discards the
            // edits by returning the caller's collection.
            return ShowDialog() == true ? Monitors : parameterMonitors;
        }

        private void OnAdd(object sender, RoutedEventArgs e)
        {
            var number = Selection?.ParameterNumber;
            // Looks the parameter up by menu and parameter number on the selection's ViewData when
            // set, otherwise on Device; with no selection or number it stays null.
            var parameter = number == null ? null : (Selection.ViewData ?? Device)?.Parameter(number.Menu, number.Parameter);
            // Duplicates are found by comparing parameter references. With a maximum of 4 and four
            // entries, a fifth add is ignored.
            if (parameter != null && Monitors.Count < _maximum && Monitors.All(m => m.Parameter != parameter))
                Monitors.Add(new ParameterMonitor(parameter));
        }

        private void OnRemove(object sender, RoutedEventArgs e)
        {
            if (SelectedMonitor != null)
                Monitors.Remove(SelectedMonitor);
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
