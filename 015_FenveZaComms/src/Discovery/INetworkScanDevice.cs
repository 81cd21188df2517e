using FenveZa.Connection;
using FenveZa.CommsServer;
using FenveZa.CommsServer.Utils;
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace FenveZa.Comms.Discovery
{
    /// <summary>
    /// Represents a top level edevice discovered directly on the network.
    /// </summary>
    /// <remarks>
    /// This data come from a number of device family representations, derivetives. e.g. Drive,
    /// CAN, etc.
    /// </remarks>
    public interface INetworkScanDevice : INotifyPropertyChanged, IComparable
    {
        /// <summary>
        /// Access to the raw underlying discovered device.
        /// </summary>
        DiscoveredNode CommsDiscoveredNode { get; }

        /// <summary>
        /// The device name to display.
        /// </summary>
        string DeviceName { get; set; }

        /// <summary>
        /// The name the device broadcast on the network, e.g. '2015A Device' or 'Dog's House'
        /// </summary>
        string NameOnNetwork { get; }

        /// <summary>
        /// The type of device, e.g. SP, MP, KP50, Fipio CC, IO Option Module, etc.
        /// </summary>
        string DeviceTypeName { get; }

        /// <summary>
        /// Version information, e.g. 06.04.00.00
        /// May be null if device is in bootloader.
        /// </summary>
        string VersionSummaryString { get; }

        /// <summary>
        /// Status text to diisplay, e.g '<not responding>' or '<try other address>'
        /// </summary>
        string StatusText { get; set; }

        /// <summary>
        /// A picture or symbol to indicate the type of device that can be displayed.
        /// </summary>
        ImageSource Icon { get; set; }

        /// <summary>
        /// The address of this device.
        /// </summary>
        CommsAddress Address { get; }

        /// <summary>
        /// The baud rate of this device.
        /// </summary>
        int BaudRate { get; }

        /// <summary>
        /// True if the device can be communicated with over a PC connection (i.e. in bootloader).
        /// </summary>
        bool HasPcConnection { get; }

        /// <summary>
        /// Mark this device item as being selectable in the user interface. Normally false if a
        /// connection can't be made to it, or if it's in a state where it can't be connected to.
        /// </summary>
        bool IsSelectable { get; set; }

        /// <summary>
        /// Use by the user interface to mark the device as having been selected.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Use by the user interface to mark the device as having been ignored.
        /// </summary>
        bool Ignore { get; set; }

        /// <summary>
        /// Information about the local pc network interface this device was discovered on.
        /// </summary>
        NetworkInterfaceData PcNetworkInterface { get; }

        /// <summary>
        /// Mark this device item as being unreachable on the network, so it can be expanded and
        /// prompt the user to take special action to resolve the issue.
        /// </summary>
        bool IsUnreachable { get; }

        /// <summary>
        /// Give a sort of short human-readable string stating why the device was unreachable.
        /// </summary>
        string UnreachableReason { get; }

        /// <summary>
        /// Give more detail as to why the device was unreachable or have not been fully configured
        /// </summary>
        string UnreachableReasonDetail { get; }

        /// <summary>
        /// True if the device is in the bootloader.
        /// </summary>
        bool InBootloader { get; }

        /// <summary>
        /// Says how valid this device is.
        /// </summary>
        DeviceValidity Validity { get; }

        /// <summary>
        /// A warning that something is wrong with this device thst the user should be warned about.
        /// </summary>
        DiscoveryWarning Warning { get; }

        /// <summary>
        /// Reports the discovered status of this device. 
        /// </summary>
        DiscoveryStatus DiscoveredStatus { get; set; }

        /// <summary>
        /// True if the device has a valid IPv4 link address (169.254.X.X)
        /// </summary>
        bool IsUsingLinkLocalAddress { get; }

        /// <summary>
        /// Returned the device's ethernet address as a string
        /// </summary>
        string ConnectionAddress { get; }

        /// <summary>
        /// True if the device has been detected as not being referenced by the scanner's configuration.
        /// </summary>
        bool IsScannerDiscovering { get; set; }

        /// <summary>
        /// All devices in the 0x64 product family are capable to report back a serial number. This
        /// value is retreived when querying the device, so this value is null if this device
        /// is disconnected
        /// </summary>
        ulong? SerialNumber { get; }

        /// <summary>
        /// True if the device on a different ethernet network segment to this PC.
        /// </summary>
        bool IsPaired { get; }

        /// <summary>
        /// Causes the display (7-segment, or equivalent) to flash a numerical identification
        /// </summary>
        void IdentifyFlash();
    }

    /// <summary>
    /// A drive adds a drive type, option modules and slots to the base device.
    /// </summary>
    public interface INetworkScanDrive : INetworkScanDevice, INotifyPropertyChanged, IComparable
    {
        /// <summary>
        /// Additional access to the raw underlying discovered device, if this object is a drive.
        /// </summary>
        DiscoveredDrive CommsDiscoveredDrive { get; }

        /// <summary>
        /// Callers should use OptionModules or Slots for the list of fitted options.
        /// </summary>
        DriveType DriveType { get; }
        IOptionNode EntryOption { get; }
        /// <summary>
        /// The bool result reports whether the address configuration succeeded.
        /// </summary>
        bool ConfigureAddress();
        /// <summary>
        /// This is an observable collection, so UI bindings are notified when modules are added or
        /// removed.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<INetworkScanOptionModule> OptionModules { get; }
        INetworkScanSlotCollection Slots { get; }
    }

    /// <summary>
    /// An add-on module is identified by its option id together with the slot it sits in.
    /// </summary>
    public interface INetworkScanOptionModule : INetworkScanDevice, INotifyPropertyChanged, IComparable
    {
        int OptionId { get; }
        int SlotId { get; }
    }

    /// <summary>
    /// A slot exists whether or not a module is fitted in it, so OptionModule may be empty.
    /// </summary>
    public interface INetworkScanSlot
    {
        int SlotId { get; }
        /// <summary>
        /// Internal slots are not discoverable, and IDeviceDataProvider's slot count excludes them.
        /// </summary>
        SlotType SlotType { get; }
        INetworkScanOptionModule OptionModule { get; }
        bool HasPcConnection { get; }
        /// <summary>
        /// This is settable so the user interface can mark a single slot as ignored.
        /// </summary>
        bool Ignore { get; set; }
    }
}
