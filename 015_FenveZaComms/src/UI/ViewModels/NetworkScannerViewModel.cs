using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenveZa.Comms.Discovery;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Comms.UI.ViewModels
{
    /// <summary>
    /// View model of the network scanner control, built from a <see cref="NetworkScannerConfiguration"/>.
    /// The scan runs on <see cref="DiscoveryManager.DiscoveryService"/>; the devices shown are the service's
    /// own list, so the configuration reads the selection back from the service.
    /// </summary>
    public class NetworkScannerViewModel : ViewModelBase
    {
        private readonly NetworkScannerConfiguration _configuration;
        private readonly IDiscoveryService _discovery;
        private Window _window;
        private ScanningStates _scanningState;
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private ICommand _loadedCommand;
        private ICommand _windowMouseDownCommand;
        private ICommand _identifyCommand;
        private ICommand _editSettingsCommand;

        public NetworkScannerViewModel(NetworkScannerConfiguration configuration)
        {
            _configuration = configuration;
            _discovery = configuration.DiscoveryService;
            AutoClose = configuration.AutoClose;
        }

        /// <summary>
        /// True when the view model runs a modal scanner window, which OK and Cancel close.
        /// </summary>
        public bool IsDialog { get; set; }

        public bool ShowDetailsOnFirstDiscovery { get; set; }

        public string Title => _configuration.Title;

        public NetworkScannerAutoCloseMode AutoClose { get; set; }

        public NetworkScannerSelectionMode SelectionMode => _configuration.SelectionMode;

        /// <summary>
        /// Whether the scanner offers its settings button, and the button's text ("Settings" unless the configuration
        /// gives one, chosen).
        /// </summary>
        public bool AllowSettingsToBeChanged => _configuration.AllowSettingsToBeChanged;

        public string SettingsButtonText => string.IsNullOrEmpty(_configuration.SettingsButtonText) ? "Settings" : _configuration.SettingsButtonText;

        public ObservableCollection<INetworkScanDevice> Devices => _discovery.NetworkDevices;

        public ObservableCollection<INetworkScanDevice> UnreachableDevices => _discovery.UnreachableDevices;

        public ScanningStates ScanningState
        {
            get { return _scanningState; }
            private set
            {
                _scanningState = value;
                RaisePropertyChanged("ScanningState");
            }
        }

        /// <summary>
        /// True when every selectable device is selected.
        /// </summary>
        public bool AllSelected => Devices.Where(d => d.IsSelectable).All(d => d.IsSelected);

        /// <summary>
        /// Raised for each device the service reports, before it is listed (the configuration's device check).
        /// </summary>
        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;

        public event EventHandler<EditDiscoverySettingsEventArg> OnEditSettings;

        public ICommand OkCommand => _okCommand ?? (_okCommand = new DelegateCommand(OnOk, CanOk));

        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(OnCancel, () => !_discovery.IsStopping));

        public ICommand OnLoadedCommand => _loadedCommand ?? (_loadedCommand = new DelegateCommand(OnLoaded));

        public ICommand EditSettingsCommand => _editSettingsCommand ?? (_editSettingsCommand = new DelegateCommand(EditSettings, () => AllowSettingsToBeChanged && !_discovery.IsRunning));

        public ICommand WindowMouseDownCommand => _windowMouseDownCommand ?? (_windowMouseDownCommand = new DelegateCommand<MouseButtonEventArgs>(OnWindowMouseDown));

        /// <summary>
        /// Attaches the view model to its window and to the discovery service's events.
        /// </summary>
        public void Initialise(Window window)
        {
            _window = window;
            if (window != null)
            {
                // The service outlives the window, so its events are let go when the window closes.
                window.Closed += (s, e) => Dispose();
            }
            _discovery.DeviceDiscovered += DiscoveryOnDeviceDiscovered;
            _discovery.Completed += DiscoveryOnCompleted;
            ScanningState = _configuration.AutoStart ? ScanningStates.WaitingToStart : ScanningStates.Stopped;
        }

        public void RefreshAllSelected()
        {
            RaisePropertyChanged("AllSelected");
        }

        /// <summary>
        /// Starts a scan with the configuration's settings, saving them as the defaults as the configuration asks.
        /// </summary>
        public void Start()
        {
            if (_discovery.IsRunning)
            {
                return;
            }

            var settings = _configuration.DiscoverySettings ?? DiscoverySettings.Default;
            switch (_configuration.UpdateDefaultDiscoverySettingsMode)
            {
                case DiscoverySettingsSaveMode.SaveEnabledProtocolsOnly:
                    DiscoverySettings.UpdateDefaults(settings, true);
                    break;
                case DiscoverySettingsSaveMode.SaveAll:
                    DiscoverySettings.UpdateDefaults(settings);
                    break;
            }

            var options = _configuration.IgnoreUnreachableDevices ? DiscoveryOptions.IgnoreUnreachableDevices : DiscoveryOptions.Default;
            ScanningState = _discovery.Start(settings, options) ? ScanningStates.Scanning : ScanningStates.ErrorCantStart;
            CommandManager.InvalidateRequerySuggested();
        }

        public override void Dispose()
        {
            _discovery.DeviceDiscovered -= DiscoveryOnDeviceDiscovered;
            _discovery.Completed -= DiscoveryOnCompleted;
            _window = null;
            base.Dispose();
        }

        private void OnLoaded()
        {
            if (_configuration.ShowSettingsDialogOnOpen)
            {
                EditSettings();
            }
            else if (_configuration.AutoStart)
            {
                Start();
            }
        }

        /// <summary>
        /// The host edits the settings, or, when no host handles it, the scanner's own settings dialog; unless the edit is
        /// cancelled, they are taken and a rescan starts when asked.
        /// </summary>
        private void EditSettings()
        {
            var args = new EditDiscoverySettingsEventArg(_configuration.DiscoverySettings);
            (OnEditSettings ?? EditInSettingsDialog)(this, args);
            if (args.Cancel)
            {
                return;
            }

            _configuration.DiscoverySettings = args.Settings;
            if (args.Rescan)
            {
                Start();
            }
        }

        /// <summary>
        /// The built-in editor: the discovery settings dialog over a copy of the settings. Apply takes them; Apply and Scan
        /// takes them and scans again.
        /// </summary>
        private void EditInSettingsDialog(object sender, EditDiscoverySettingsEventArg e)
        {
            var dialog = new Views.DiscoverySettingsDialog(e.Settings?.Clone() ?? DiscoverySettings.Default) { Owner = _window, ShowApplyAndScanForDrivesButton = true };
            if (dialog.ShowDialog() != true)
            {
                e.Cancel = true;
                return;
            }

            e.Settings = dialog.Settings;
            e.Rescan = dialog.ScanForDrives;
        }

        private bool CanOk()
        {
            // While a scan runs, OK is offered only when the configuration allows early accept.
            return Devices.Count > 0 && (!_discovery.IsRunning || (_configuration.AllowAcceptBeforeDiscoveryEnds && !_discovery.IsStopping));
        }

        private void OnOk()
        {
            if (_discovery.IsRunning)
            {
                _discovery.Cancel();
            }

            CloseWindow(true);
        }

        private void OnCancel()
        {
            if (_discovery.IsRunning)
            {
                ScanningState = ScanningStates.Cancelling;
                _discovery.Cancel();
            }

            CloseWindow(false);
        }

        // A left click stops the window closing by itself.
        private void OnWindowMouseDown(MouseButtonEventArgs e)
        {
            if (e != null && e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed)
            {
                AutoClose = NetworkScannerAutoCloseMode.NoClose;
            }
        }

        private void CloseWindow(bool result)
        {
            if (IsDialog && _window != null)
            {
                _window.DialogResult = result;
            }
        }

        private void DiscoveryOnDeviceDiscovered(object sender, DeviceDiscoveredEventArgs e)
        {
            // Devices another handler (the host's support filter) discarded are not offered.
            if (e.Validity == DeviceValidity.Discard)
            {
                return;
            }

            var device = e.Device;
            // Ignored addresses are dropped, or listed but not selectable when they are to be shown.
            bool ignore = _configuration.IgnoreAddresses != null && _configuration.IgnoreAddresses.Contains(device.Address);
            if (ignore && !_configuration.ShowIgnoredAddresses)
            {
                e.Validity = DeviceValidity.Discard;
                return;
            }

            if (device is NetworkScanDevice scanDevice)
            {
                scanDevice.IdentifyCommand = _identifyCommand ?? (_identifyCommand = new DelegateCommand<INetworkScanDevice>(d => _discovery.DeviceIdentify(d)));
            }

            device.Ignore = ignore;
            device.IsSelectable = !ignore;
            // Several devices may be taken at once, so each new one starts selected.
            device.IsSelected = !ignore && SelectionMode == NetworkScannerSelectionMode.Multi;
            DeviceDiscovered?.Invoke(this, e);
            RefreshAllSelected();
        }

        private void DiscoveryOnCompleted(object sender, EventArgs e)
        {
            ScanningState = Devices.Count > 0 ? ScanningStates.Completed : ScanningStates.CompletedNothingFound;
            CommandManager.InvalidateRequerySuggested();

            // Closes by itself only after a scan that ran to the end: CloseOnSuccess when something was found,
            // CloseOnSuccessAndWarnings when, besides, nothing was unreachable or carries a warning.
            if (!_discovery.WasCancelled && Devices.Count > 0)
            {
                if (AutoClose == NetworkScannerAutoCloseMode.CloseOnSuccess ||
                    (AutoClose == NetworkScannerAutoCloseMode.CloseOnSuccessAndWarnings && _discovery.UnreachableDevices.Count == 0 &&
                     Devices.All(d => d.Warning == DiscoveryWarning.None)))
                {
                    CloseWindow(true);
                }
            }

            AutoClose = NetworkScannerAutoCloseMode.NoClose;
        }
    }
}
