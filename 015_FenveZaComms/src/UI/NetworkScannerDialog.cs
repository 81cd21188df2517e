/*
 * Wraps a reusable scanner configuration object behind a plain property bag: callers set options
 * on this dialog, and each ShowDialog call copies them onto the configuration, shows it modally,
 * then reads results back from it. While the window is open, every device the configuration
 * reports is passed through the CheckDevice event, which can discard it or set its status text.
 * The address lists from both ignore properties are merged just before showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FenveZa.Comms.Discovery;
using FenveZa.Comms.UI.ViewModels;
using FenveZa.CommsServer;
using CommsAddress = FenveZa.Connection.CommsAddress;
using System.Windows.Media;

namespace FenveZa.Comms.UI {
    /// <summary>
    /// Default <see cref="INetworkScannerDialog"/> implementation.
    /// </summary>
    public class NetworkScannerDialog : INetworkScannerDialog {
        /// <summary>
        /// The scanner's configuration, which shows the scanner window: created once with the dialog and reused by every
        /// ShowDialog call. Dispose releases it and sets the field to null, so the dialog cannot be shown again after
        /// disposal, while the result properties below still return null rather than throwing.
        /// </summary>
        private NetworkScannerConfiguration _vm = new NetworkScannerConfiguration();

        /// <inheritdoc />
        public bool ShowDialog(Window owner = null) {
            // Options are copied first so the window opens with the current settings and the
            // discovery handler attached; a null owner falls back to the application's main
            // window.
            SetupDialog();
            var result = this._vm.ShowDialog(owner ?? Application.Current.MainWindow);
            // Detaching after the modal call returns keeps handlers from piling up, because each
            // SetupDialog call attaches OnDeviceDiscovered again.
            _vm.DeviceDiscovered -= OnDeviceDiscovered;
            return result;
        }

        /// <inheritdoc />
        public bool ShowDialog(IntPtr owner) {
            // Same sequence as the Window overload, for owners known only by a native window
            // handle.
            SetupDialog();
            var result = this._vm.ShowDialog(owner);
            _vm.DeviceDiscovered -= OnDeviceDiscovered;
            return result;
        }

        /// <inheritdoc />
        public string Title { get; set; }

        /// <inheritdoc />
        public ImageSource Icon { get; set; }

        /// <inheritdoc />
        public bool AutoStart { get; set; }

        /// <inheritdoc />
        public NetworkScannerAutoCloseMode AutoClose { get; set; }

        /// <inheritdoc />
        public NetworkScannerUiMode UiMode { get; set; }

        /// <inheritdoc />
        public NetworkScanDeviceSort Sort { get; set; }

        /// <inheritdoc />
        public DiscoverySettings DiscoverySettings { get; set; }

        /// <inheritdoc />
        public bool AllowSettingsToBeChanged { get; set; }

        /// <inheritdoc />
        public NetworkScannerSelectionMode SelectionMode { get; set; }

        /// <inheritdoc />
        public bool OnlyShowDevicesAtEndOfDiscovery { get; set; }

        /// <inheritdoc />
        public bool AllowAcceptBeforeDiscoveryEnds { get; set; }

        /// <inheritdoc />
        public bool IgnoreUnreachableDevices { get; set; }

        /// <inheritdoc />
        public bool RemoveDuplicates { get; set; }

        /// <inheritdoc />
        public bool ShowIgnoredAddresses { get; set; }

        /// <inheritdoc />
        public bool ShowDetailsSection { get; set; }

        /// <inheritdoc />
        public bool ShowSettingsDialogOnOpen { get; set; }

        /// <inheritdoc />
        public bool AllowAddressConfigAlways { get; set; }

        /// <inheritdoc />
        public bool ShowInternalSlots { get; set; }

        /// <inheritdoc />
        public string OkButtonText { get; set; }

        /// <inheritdoc />
        public string SettingsButtonText { get; set; }

        /// <inheritdoc />
        public IList<INetworkScanDrive> DiscoveredDrives {
            // Filters the user's selection by type and builds a new list on each read; a device
            // implementing both interfaces appears here and in DiscoveredCanDevices.
            get { return _vm?.SelectedDevices.OfType<INetworkScanDrive>().ToList(); }
        }

        /// <inheritdoc />
        public IList<INetworkScanCanOpenDevice> DiscoveredCanDevices {
            get { return _vm?.SelectedDevices.OfType<INetworkScanCanOpenDevice>().ToList(); }
        }

        /// <inheritdoc />
        public IList<INetworkScanDevice> TopLevelDiscoveredDevices {
            // Drives are listed first, then openable devices, each group in discovery order: for
            // discovered [drive A, device B, drive C] this gives [A, C, B]; devices of neither
            // type are left out.
            get {
                var list = new List<INetworkScanDevice>();
                // With no configuration or no results, this returns an empty list rather than
                // null.
                if (_vm?.AllDiscoveredDevices != null) {
                    list.AddRange(_vm.AllDiscoveredDevices.OfType<INetworkScanDrive>());
                    list.AddRange(_vm.AllDiscoveredDevices.OfType<INetworkScanCanOpenDevice>());
                }
                return list;
            }
        }

        /// <inheritdoc />
        public IList<INetworkScanDevice> AllDiscoveredDevices {
            get {
                // Unlike TopLevelDiscoveredDevices, this is the configuration's list as exposed,
                // unfiltered, or null after Dispose.
                return _vm?.AllDiscoveredDevices;
            }
        }

        /// <inheritdoc />
        public IList<CommsAddress> IgnoreAddresses { get; set; }

        /// <inheritdoc />
        public IList<FenveZa.Connection.CommsAddress> IgnoreAddresses2 { get; set; }

        /// <inheritdoc />
        public DiscoverySettingsSaveMode UpdateDefaultDiscoverySettingsMode { get; set; }

        /// <inheritdoc />
        public event EventHandler<DeviceCheckEventArgs> CheckDevice;

        /// <inheritdoc />
        public event EventHandler<EditDiscoverySettingsEventArg> OnEditSettings {
            // Handlers are stored on the configuration object, not on this dialog, so they apply
            // to every later ShowDialog call.
            add { _vm.OnEditSettings += value; }
            remove { _vm.OnEditSettings -= value; }
        }

        void OnDeviceDiscovered(object sender, DeviceDiscoveredEventArgs e) {
            // A fresh check object per device lets each CheckDevice subscriber see and change the
            // same Ignore and StatusText values.
            var ce = new DeviceCheckEventArgs(e.Device);
            CheckDevice?.Invoke(this, ce);
            // Discarding works through the discovery event's Validity field, so the configuration
            // decides what a discarded device means.
            if (ce.Ignore) {
                e.Validity = DeviceValidity.Discard;
            }

            // Null means no subscriber supplied text, so the device's own status text is kept.
            if (ce.StatusText != null) {
                e.Device.StatusText = ce.StatusText;
            }
        }

        void SetupDialog() {
            // An empty or null title leaves whatever title the configuration already has.
            if (!String.IsNullOrEmpty(this.Title)) {
                this._vm.Title = this.Title;
            }

            // All other options are copied as they stand, so a null icon or button text here
            // replaces any value on the configuration.
            this._vm.Icon = this.Icon;
            this._vm.AutoStart = this.AutoStart;
            this._vm.AutoClose = this.AutoClose;
            this._vm.UiMode = this.UiMode;
            this._vm.Sort = this.Sort;
            this._vm.DiscoverySettings = this.DiscoverySettings;
            this._vm.AllowSettingsToBeChanged = this.AllowSettingsToBeChanged;
            this._vm.AllowAcceptBeforeDiscoveryEnds = this.AllowAcceptBeforeDiscoveryEnds;
            this._vm.SelectionMode = this.SelectionMode;
            this._vm.OnlyShowDevicesAtEndOfDiscovery = this.OnlyShowDevicesAtEndOfDiscovery;
            this._vm.IgnoreUnreachableDevices = this.IgnoreUnreachableDevices;
            this._vm.RemoveDuplicates = this.RemoveDuplicates;
            this._vm.ShowIgnoredAddresses = this.ShowIgnoredAddresses;
            this._vm.ShowDetailsSection = this.ShowDetailsSection;
            this._vm.ShowSettingsDialogOnOpen = this.ShowSettingsDialogOnOpen;
            this._vm.AllowAddressConfigAlways = this.AllowAddressConfigAlways;
            this._vm.ShowInternalSlots = this.ShowInternalSlots;
            this._vm.OkButtonText = this.OkButtonText;
            this._vm.SettingsButtonText = this.SettingsButtonText;
            this._vm.UpdateDefaultDiscoverySettingsMode = this.UpdateDefaultDiscoverySettingsMode;
            this._vm.DeviceDiscovered += OnDeviceDiscovered;

            // Each address from the second list is rebuilt from its text form and appended to
            // IgnoreAddresses; the additions stay there, so a second ShowDialog call appends them
            // again.
            if (this.IgnoreAddresses2 != null) {
                if (this.IgnoreAddresses == null) this.IgnoreAddresses = new List<CommsAddress>();
                foreach (var addr in this.IgnoreAddresses2) {
                    this.IgnoreAddresses.Add(CommsAddress.Parse(addr.ToString()));
                }
            }

            // Assigned after the merge so the configuration receives the combined list.
            this._vm.IgnoreAddresses = this.IgnoreAddresses;
        }

        /// <inheritdoc />
        public void Dispose() {
            // The configuration is released before the field is cleared, so the result properties
            // read null from then on.
            this._vm.Dispose();
            this._vm = null;
        }
    }
}
