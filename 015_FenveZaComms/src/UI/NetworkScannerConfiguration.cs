using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using FenveZa.Comms.Discovery;
using FenveZa.Comms.UI.Controls.NetworkScanner;
using FenveZa.Comms.UI.Strings;
using FenveZa.Comms.UI.ViewModels;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connection;

namespace FenveZa.Comms.UI
{
    public class NetworkScannerConfiguration : ViewModelBase, INetworkScannerConfiguration
    {
        private readonly List<INetworkScanDevice> _selectedDevices = new List<INetworkScanDevice>();

        #region Data Members

        private INetworkScanDevice _selectedDevice;
        private readonly NetworkScannerControl _networkScannerControl = new NetworkScannerControl();

        #endregion

        #region Over-ridden Methods

        /// <summary>
        /// Shows network scanner
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public bool ShowDialog(Window owner = null)
        {
            // With no owner given, the dialog is parented to the application's main window.
            return _networkScannerControl.ShowDialog(owner ?? Application.Current.MainWindow, this);
        }

        /// <summary>
        /// Shows the network scanner over a window given by its handle (a host that is not WPF).
        /// </summary>
        public bool ShowDialog(IntPtr owner)
        {
            return _networkScannerControl.ShowDialogFromPtr(owner, this);
        }

        #endregion

        #region Public Properties

        // ReSharper disable MemberCanBePrivate.Global

        /// <summary>
        /// Gets a value indicating whether to start a scan when the scanner window is opened.
        /// </summary>
        /// <value>
        /// <c>true</c> if auto start scan; <c>false</c> if scan should be started manually.
        /// </value>
        public bool AutoStart { get; set; }

        /// <summary>
        /// Gets or sets a value that determines how to close the network scanner window.
        /// </summary>
        /// <value>
        /// The auto close mode.
        /// </value>
        public NetworkScannerAutoCloseMode AutoClose { get; set; }

        /// <summary>
        /// Gets or sets the UI mode.
        /// </summary>
        /// <value>The UI mode.</value>
        public NetworkScannerUiMode UiMode { get; set; }

        /// <summary>
        /// Gets or sets the discover device sorting mode.
        /// </summary>
        public NetworkScanDeviceSort Sort { get; set; }

        /// <summary>
        /// Tells the host that it should rescan the network.
        /// </summary>
        public void RequestRescan()
        {
            // The host does the rescan; with no subscriber this call does nothing.
            RescanRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised when network a re-scan is requested.
        /// </summary>
        public event EventHandler RescanRequested;

        /// <summary>
        /// Gets or sets a value indicating whether a scan for devices on the network can be started.
        /// </summary>
        /// <value>
        /// <c>true</c> if a scan is allowed; otherwise, <c>false</c>.
        /// </value>
        public bool AllowSettingsToBeChanged { get; set; }

        /// <summary>
        /// Selection mode.
        /// </summary>
        public NetworkScannerSelectionMode SelectionMode { get; set; }

        /// <summary>
        /// If true, all devices will be hidden until the end of the discovery
        /// </summary>
        public bool OnlyShowDevicesAtEndOfDiscovery { get; set; }

        /// <summary>
        /// Determines whether the OK button is enabled while a scan is taking place.
        /// </summary>
        public bool AllowAcceptBeforeDiscoveryEnds { get; set; }

        /// <summary>
        /// If true, unreachable devices are removed from the configuration and the scan started
        /// </summary>
        public bool IgnoreUnreachableDevices { get; set; }

        /// <summary>
        /// If true, duplicates will be removed from the discovered list.
        /// </summary>
        public bool RemoveDuplicates { get; set; }

        /// <summary>
        /// If true, the USB or TwinCAT ADS AmsNetId device will be appended to the discovered device name in the format [Name (PORT)] or [Name (NetId)].
        /// </summary>
        public bool ShowIgnoredAddresses { get; set; }

        /// <summary>
        /// Whether or not the bottom details section should be displayed.
        /// </summary>
        public bool ShowDetailsSection { get; set; }

        /// <summary>
        /// Whether or not the settings dialog should be shown as soon as the scanner window opens.
        /// </summary>
        public bool ShowSettingsDialogOnOpen { get; set; }

        /// <summary>
        /// If true, the ip address configuration panel will always be shown for enabled ethernet access methods.
        /// </summary>
        public bool AllowAddressConfigAlways { get; set; }

        /// <summary>
        /// If true, the internal slots will be shown in the device tree
        /// </summary>
        public bool ShowInternalSlots { get; set; }

        /// <summary>
        /// Text to display in the 'OK' button.
        /// </summary>
        public string OkButtonText { get; set; }

        /// <summary>
        /// Text to display in the 'Settings' button.
        /// </summary>
        public string SettingsButtonText { get; set; }

        /// <summary>
        /// The connected device
        /// </summary>
        public INetworkScanDevice SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                // In Single mode the IsSelected flags are kept in step, so at most one device
                // carries the flag. Setting null clears the old flag without setting a new one.
                if (SelectionMode == NetworkScannerSelectionMode.Single)
                {
                    if (_selectedDevice != null)
                    {
                        _selectedDevice.IsSelected = false;
                    }
                    _selectedDevice = value;
                    if (_selectedDevice != null)
                    {
                        _selectedDevice.IsSelected = true;
                    }
                }
                else
                {
                    // In other modes the IsSelected flags belong to the dialog and are left alone
                    // here.
                    _selectedDevice = value;
                }
            }
        }

        /// <summary>
        /// Gets the selected devices.
        /// </summary>
        /// <remarks>Exhaustive scan of all discovered device to return all selected devices (this is only a list of those devices currently selected in dialog).</remarks>
        /// <value>The selected devices.</value>
        public IList<INetworkScanDevice> SelectedDevices
        {
            get
            {
                // The same list instance is cleared and refilled on every read, so a list returned
                // earlier changes on the next read. Callers needing a snapshot must copy it.
                _selectedDevices.Clear();
                // In a non-detailed single-selection view only SelectedDevice counts. Any other
                // case gathers devices from their IsSelected flags, which the setter keeps in step
                // only in Single mode.
                if (UiMode != NetworkScannerUiMode.Detailed && SelectionMode == NetworkScannerSelectionMode.Single)
                {
                    if (SelectedDevice != null)
                    {
                        _selectedDevices.Add(SelectedDevice);
                    }
                }
                else
                {
                    var devices = DiscoveryService.NetworkDevices;
                    foreach (var scanDevice in devices)
                    {
                        if (scanDevice.IsSelected)
                        {
                            _selectedDevices.Add(scanDevice);
                        }
                        var drive = scanDevice as NetworkScanDrive;
                        if (drive != null)
                        {
                            // Option modules are not top-level entries in NetworkDevices, so their
                            // selection has to be collected from each drive.
                            foreach (var option in drive.OptionModules)
                            {
                                if (option.IsSelected)
                                {
                                    _selectedDevices.Add(option);
                                }
                            }
                        }
                    }
                    // Sorting by the address text through CommsAddress.Compare gives a stable
                    // address order, so option modules end up next to their drive's address, not
                    // in discovery order.
                    _selectedDevices.Sort((d1, d2) => CommsAddress.Compare(d1.CommsDiscoveredNode.Address.ToString(), d2.CommsDiscoveredNode.Address.ToString()));
                }
                return _selectedDevices;
            }
        }

        /// <summary>
        /// Gets the discovered drives.
        /// </summary>
        /// <value>The discovered drives.</value>
        public IList<INetworkScanDrive> DiscoveredDrives => SelectedDevices.OfType<INetworkScanDrive>().ToList();

        /// <summary>
        /// Gets the discovered CAN devices.
        /// </summary>
        public IList<INetworkScanCanOpenDevice> DiscoveredCanDevices => SelectedDevices.OfType<INetworkScanCanOpenDevice>().ToList();

        /// <summary>
        /// Gets all the discovered devices (not option modules).
        /// </summary>
        public IList<INetworkScanDevice> TopLevelDiscoveredDevices
        {
            get
            {
                var devices = new List<INetworkScanDevice>();
                // Only drives and CANopen devices are collected. Other device types and option
                // modules are left out, and drives always come before CAN devices.
                if (DiscoveryService.NetworkDevices != null)
                {
                    devices.AddRange(DiscoveryService.NetworkDevices.OfType<INetworkScanDrive>());
                    devices.AddRange(DiscoveryService.NetworkDevices.OfType<INetworkScanCanOpenDevice>());
                    return devices;
                }
                return devices;
            }
        }

        /// <summary>
        /// Gets all the discovered drives.
        /// </summary>
        public IList<INetworkScanDevice> AllDiscoveredDevices
        {
            get { return DiscoveryService.NetworkDevices; }
        }

        /// <summary>
        /// Control to allow user to ignore certain addresses (adding them automatically on open)
        /// </summary>
        public IList<CommsAddress> IgnoreAddresses { get; set; }
        /// <summary>
        /// Control to allow user to ignore certain additional addresses. Should be used if you only want to ignore
        /// the addresses in this list during this scan. Unlike .IgnoreAddresses these addresses will not be
        /// automatically added to the current addresses in the scan settings.
        /// </summary>
        public IList<CommsAddress> IgnoreAddresses2 { get; set; }

        /// <summary>
        /// Gets or sets how the default discovery settings are updated.
        /// </summary>
        public DiscoverySettingsSaveMode UpdateDefaultDiscoverySettingsMode { get; set; } 

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; } = SR.DefaultScannerDialogTitle;

        /// <summary>
        /// Gets the scanner defaults.
        /// </summary>
        /// <value>The scanner defaults.</value>
        public IDiscoveryService DiscoveryService { get; } = DiscoveryManager.DiscoveryService;

        /// <summary>
        /// The icon for this dialog.
        /// </summary>
        public ImageSource Icon { get; set; } = new ImageSourceConverter().ConvertFrom(PackUriHelper.CreateAssemblyRelativeUri("Images/StartScanning.png")) as ImageSource;

        /// <summary>
        /// This is what is passed to the selected network adapter to search ports for devices.
        /// </summary>
        public DiscoverySettings DiscoverySettings { get; set; } = DiscoverySettings.Default;

        /// <summary>
        /// Start the autoscan on settings change.
        /// </summary>
        public bool AutoStartOnSettingsChange { get; set; } = true;

        /// <summary>
        /// Raised before adding each node, allowing ignore flag to be set on e.Node
        /// </summary>
        public event EventHandler<DeviceCheckEventArgs> CheckDevice;

        /// <summary>
        /// Tells the host to edit the network scan settings.
        /// </summary>
        public void EditSettings()
        {
            // The host receives the live DiscoverySettings instance to edit.
            OnEditSettings?.Invoke(this, new EditDiscoverySettingsEventArg(DiscoverySettings));
        }

        /// <summary>
        /// Occurs when the edit network scan settings button is clicked.
        /// </summary>
        public event EventHandler<EditDiscoverySettingsEventArg> OnEditSettings;

        #endregion

        /// <summary>
        /// Raised for each device the scan finds, before the CheckDevice handlers vet it.
        /// </summary>
        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;

        internal void OnScannerDeviceDiscovered(object sender, DeviceDiscoveredEventArgs e)
        {
            DeviceDiscovered?.Invoke(sender, e);
            OnDeviceDiscovered(sender, e);
        }

        /// <summary>
        /// Each discovered device first passes through the CheckDevice handlers, which may discard
        /// it or set its status text.
        /// </summary>
        private void OnDeviceDiscovered(object sender, DeviceDiscoveredEventArgs e)
        {
            DeviceCheckEventArgs e2 = new DeviceCheckEventArgs(e.Device);

            CheckDevice?.Invoke(sender, e2);

            if (e2.Ignore)
            {
                // A discard from any handler wins; with no subscribers nothing is ever discarded.
                e.Validity = DeviceValidity.Discard;
            }
            // A null StatusText means no handler set one, so the device's existing status text is
            // kept.
            if (e2.StatusText != null)
            {
                e.Device.StatusText = e2.StatusText;
            }
        }

        #region Overrides of ViewModelBase

        public override void Dispose()
        {
            if(_networkScannerControl?.DataContext is NetworkScannerViewModel vm)
            {
                vm.Dispose();
                _networkScannerControl.DataContext = null;
            }
            // Commands on each listed device are cleared so they no longer point back into the
            // scanner UI after disposal.
            var devices = _networkScannerControl?.ViewModel?.Devices?.OfType<NetworkScanDevice>() ?? Enumerable.Empty<NetworkScanDevice>();
            foreach (var scanDevice in devices)
            {
                scanDevice.IdentifyCommand = null;
                scanDevice.ConfigureAddressCommand = null;
            }

            // Unreachable devices are held by the discovery service, not the view model, so their
            // commands are cleared separately.
            var unreachable = DiscoveryService.UnreachableDevices.OfType<NetworkScanDevice>();
            foreach (var scanDevice in unreachable)
            {
                scanDevice.IdentifyCommand = null;
                scanDevice.ConfigureAddressCommand = null;
            }
            base.Dispose();
        }

        #endregion
    }
}
