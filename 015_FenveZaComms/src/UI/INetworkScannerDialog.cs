using System;
using System.Collections.Generic;
using System.Windows;
using FenveZa.Comms.Discovery;
using System.Windows.Media;
using FenveZa.CommsServer;
using CommsAddress = FenveZa.Connection.CommsAddress;

namespace FenveZa.Comms.UI {
    /// <summary>
    /// Configures and shows a network scan dialog, and afterwards exposes the user's selection and
    /// the full set of discovered devices. Settings are read each time the dialog is shown, so set
    /// them before calling ShowDialog.
    /// </summary>
    public interface INetworkScannerDialog : IDisposable {
        /// <summary>
        /// Display this dialog.
        /// </summary>
        /// <returns></returns>
        bool ShowDialog(Window owner);

        /// <summary>
        /// Display this dialog.
        /// </summary>
        /// <returns></returns>
        bool ShowDialog(IntPtr owner);

        /// <summary>
        /// Sets the title for the dialog.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Sets the icon for the dialog.
        /// </summary>
        ImageSource Icon { get; set; }

        /// <summary>
        /// Sets whether the network scan should be automatically
        /// started when the dialog is displayed.
        /// </summary>
        bool AutoStart { get; set; }

        /// <summary>
        /// Sets whether the window should be automatically closed when the
        /// network scanner has finished scanning.
        /// </summary>
        NetworkScannerAutoCloseMode AutoClose { get; set; }

        /// <summary>
        /// Sets how much of the UI is revealed when the dialog is opened.
        /// </summary>
        NetworkScannerUiMode UiMode { get; set; }

        /// <summary>
        /// Which direction the device list is sorted by default.
        /// </summary>
        NetworkScanDeviceSort Sort { get; set; }

        /// <summary>
        /// Discovery settings to use.
        /// </summary>
        DiscoverySettings DiscoverySettings { get; set; }

        /// <summary>
        /// Sets if the user can change settings in the dialog.
        /// </summary>
        bool AllowSettingsToBeChanged { get; set; }

        /// <summary>
        /// Sets whether the network address config dialog should be allowed
        /// on drives or on all drives.
        /// </summary>
        bool AllowAddressConfigAlways { get; set; }

        /// <summary>
        /// Which sort of selection is allowed by default.
        /// </summary>
        NetworkScannerSelectionMode SelectionMode { get; set; }

        /// <summary>
        /// The window opens initially and shows all progress. Results are only
        /// updated at the end when the discovery ends.
        /// </summary>
        bool OnlyShowDevicesAtEndOfDiscovery { get; set; }

        /// <summary>
        /// Lets the user cancel discoveryy and still accept drives discovered
        /// to that point.
        /// </summary>
        bool AllowAcceptBeforeDiscoveryEnds { get; set; }

        /// <summary>
        /// Specifies whether entities without a valid communication path should
        /// automatically be ignored.
        /// </summary>
        bool IgnoreUnreachableDevices { get; set; }

        /// <summary>
        /// Specifies whether duplicate drives in drive groups should be removed,
        /// e.g. when one drive is connected via an SI option.
        /// </summary>
        bool RemoveDuplicates { get; set; }

        /// <summary>
        /// Whether to show keypads, SI options and sensor modules inside the results.
        /// </summary>
        bool ShowInternalSlots { get; set; }

        /// <summary>
        /// Whether to show a list of ingnored IP addresses in the advanced view of
        /// the dialog.
        /// </summary>
        bool ShowIgnoredAddresses { get; set; }

        /// <summary>
        /// Whether the details section of the dialog should be shown.
        /// </summary>
        bool ShowDetailsSection { get; set; }

        /// <summary>
        /// Displays the discovery settings before starting discovery if SettingsChanged is false.
        /// </summary>
        bool ShowSettingsDialogOnOpen { get; set; }

        /// <summary>
        /// Button text for the OK button.
        /// </summary>
        string OkButtonText { get; set; }

        /// <summary>
        /// Button text for the settings button.
        /// </summary>
        string SettingsButtonText { get; set; }

        /// <summary>
        /// Devices the user selected as drives to be returned from this call.
        /// </summary>
        IList<INetworkScanDrive> DiscoveredDrives { get; }

        /// <summary>
        /// Devices the user selected that can be opened (i.e. not drives) to
        /// be returned from this call.
        /// </summary>
        IList<INetworkScanCanOpenDevice> DiscoveredCanDevices { get; }

        /// <summary>
        /// Top-level devices in the UI tree that represent the device results
        /// that can be opened.
        /// </summary>
        IList<INetworkScanDevice> TopLevelDiscoveredDevices { get; }

        /// <summary>
        /// All devices in the UI tree that represent the device results that
        /// can be opened.
        /// </summary>
        IList<INetworkScanDevice> AllDiscoveredDevices { get; }

        /// <summary>
        /// Pass in a set of communication addresses to ignore.
        /// </summary>
        IList<CommsAddress> IgnoreAddresses { get; set; }

        /// <summary>
        /// Pass in a set of communication addresses to ignore.
        /// </summary>
        IList<FenveZa.Connection.CommsAddress> IgnoreAddresses2 { get; set; }

        /// <summary>
        /// Sets whether changes to discovery settings by the user should be saved on closing the dialog.
        /// </summary>
        DiscoverySettingsSaveMode UpdateDefaultDiscoverySettingsMode { get; set; }

        /// <summary>
        /// A check to be performed on each device found before adding to
        /// the list, e.g. to check whether the drive supports some
        /// capability.
        /// </summary>
        event EventHandler<DeviceCheckEventArgs> CheckDevice;

        /// <summary>
        /// Sent when the edit settings button is pressed, has a method built-in
        /// to provide the default method for editing the discovery settings
        /// but this can be set to a custom version if desired, or hooked with
        /// an additional event if desired.
        /// </summary>
        event EventHandler<EditDiscoverySettingsEventArg> OnEditSettings;
    }
}
