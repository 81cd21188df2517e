using FenveZa.Connection;
using FenveZa.Comms.Discovery;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace FenveZa.Comms.UI
{
    /// <summary>
    /// Common interfaces for all Network Scanner classes
    /// </summary>
    public interface INetworkScannerConfiguration : INotifyPropertyChanged, IDisposable
    {
        #region Methods

        /// <summary>
        /// Show the dialog.
        /// </summary>
        /// <returns></returns>
        bool ShowDialog(Window owner);
        #endregion

        #region Properties

        /// <summary>
        /// These are the dialog's window title and icon.
        /// </summary>
        string Title { get; set; }
        ImageSource Icon { get; set; }

        /// <summary>
        /// Should discovery be started automatically on details becoming visible on the dialog? Default is false.
        /// </summary>
        bool AutoStart { get; set; }

        /// <summary>
        /// Form close mode
        /// </summary>
        NetworkScannerAutoCloseMode AutoClose { get; set; }

        /// <summary>
        /// The mini dialog or full dialog
        /// </summary>
        NetworkScannerUiMode UiMode { get; set; }

        /// <summary>
        /// This is the sort order for the dialog's list of devices.
        /// </summary>
        Discovery.NetworkScanDeviceSort Sort { get; set; }
        /// <summary>
        /// These are the settings used when the dialog starts discovery.
        /// </summary>
        DiscoverySettings DiscoverySettings { get; set; }

        /// <summary>
        /// Can the user press the 'Settings...' button to change discovery settings
        /// </summary>
        bool AllowSettingsToBeChanged { get; set; }

        /// <summary>
        /// If Monitor is set, this provides a way to always show the address dialog when pressing OK button
        /// </summary>
        bool AllowAddressConfigAlways { get; set; }

        /// <summary>
        /// This sets whether the user can select none, one or several devices.
        /// </summary>
        NetworkScannerSelectionMode SelectionMode { get; set; }
        /// <summary>
        /// When true, the list is filled only after discovery completes, not as each device is
        /// found.
        /// </summary>
        bool OnlyShowDevicesAtEndOfDiscovery { get; set; }
        bool AllowAcceptBeforeDiscoveryEnds { get; set; }
        bool IgnoreUnreachableDevices { get; set; }
        /// <summary>
        /// When true, a device reported more than once appears only once in the list.
        /// </summary>
        bool RemoveDuplicates { get; set; }
        /// <summary>
        /// Internal slots are not discoverable, so this only affects whether they are displayed.
        /// </summary>
        bool ShowInternalSlots { get; set; }
        bool ShowIgnoredAddresses { get; set; }
        bool ShowDetailsSection { get; set; }
        bool ShowSettingsDialogOnOpen { get; set; }
        string OkButtonText { get; set; }
        string SettingsButtonText { get; set; }

        /// <summary>
        /// This holds only drives; CANopen devices are listed separately in DiscoveredCanDevices.
        /// </summary>
        IList<INetworkScanDrive> DiscoveredDrives { get; }
        IList<INetworkScanCanOpenDevice> DiscoveredCanDevices { get; }

        /// <summary>
        /// All devices discovered, excluding items like option modules discovered on drives.
        /// </summary>
        IList<INetworkScanDevice> TopLevelDiscoveredDevices { get; }

        /// <summary>
        /// All devices discovered.
        /// </summary>
        IList<INetworkScanDevice> AllDiscoveredDevices { get; }

        /// <summary>
        /// Addresses to ignore during discovery. By default this contains all address in third
        /// dropdown of the scanner. This has been adopted to the capabilities of products
        /// controlled by SV3 as a host app.
        /// </summary>
        IList<CommsAddress> IgnoreAddresses { get; set; }

        /// <summary>
        /// Addresses to ignore during discovery. By default this contains all address in second
        /// and third dropdown of the scanner. This has been adopted to the capabilities of
        /// products controlled by SV4 and SST as a host app.
        /// </summary>
        IList<CommsAddress> IgnoreAddresses2 { get; set; }

        /// <summary>
        /// Add or remove enabled discovery protocols from / to the default settings. Need to be
        /// explicitely called by a host action to update the registry setting. The appropriate
        /// member of IIpClient has to be set to false if the protocol should not be added to default
        /// settings.
        /// </summary>
        DiscoverySettingsSaveMode UpdateDefaultDiscoverySettingsMode { get; set; }

        /// <summary>
        /// Starts discovery automatically if the user settings change
        /// </summary>
        bool AutoStartOnSettingsChange { get; set; }
        #endregion

        #region Events

        /// <summary>
        /// The host handles this event to check each device; it is raised with
        /// DeviceCheckEventArgs.
        /// </summary>
        event EventHandler<DeviceCheckEventArgs> CheckDevice;
        /// <summary>
        /// Raised when the user asks to edit the discovery settings.
        /// </summary>
        event EventHandler<EditDiscoverySettingsEventArg> OnEditSettings;
        #endregion

        #region Event handlers
        /// <summary>
        /// Lets the host request a new scan, for example after settings have changed.
        /// </summary>
        void RequestRescan();
        #endregion
    }
}
