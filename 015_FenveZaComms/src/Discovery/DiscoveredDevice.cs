/*
 * Wraps one drive record found by discovery as a bindable view model for drive and node selection
 * lists. Most getters derive display values from the wrapped record each time they are read:
 * connection text, numeric serial, baud rate and trimmed name. The type name is looked up once, at
 * construction, from the drive type and derivative codes. For a device marked Unreachable,
 * WorkOutWhyUnreachable compares the drive's address, DHCP state and netmask with
 * PcNetworkInterface to pick a reason string; while that interface is null, only an
 * unknown-interface reason is given. Refresh and UpdateDiscoveredDrive raise Updated so the view
 * re-reads the record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.CommsServer;
using FenveZa.CommsServer.Utils;
using CommsAddress = FenveZa.Connection.CommsAddress;
using FenveZa.Comms.UI.Helpers;
using FenveZa.Comms.UI.Strings;

namespace FenveZa.Comms.Discovery
{
  /// <summary>
  /// The Discovered Device class represents a device discovered on the network, providing additional status details
  /// for use in Windows UI drive/node selection.
  /// </summary>
  public class DiscoveredDevice : ViewModelBase, IDiscoveredDevice
  {
    #region Private Attributes
    /// <summary>
    /// Selection and selectability both start on, so a new device counts as selected until a caller
    /// clears it.
    /// </summary>
    private bool _isSelected = true;
    private bool _isSelectable = true;
    /// <summary>
    /// Both reason fields are written by WorkOutWhyUnreachable and emptied by Refresh when the
    /// device becomes Discovered.
    /// </summary>
    private string _unreachableReason;
    private string _unreachableReasonDetail;
    /// <summary>
    /// Cache for Address2; null means it must be rebuilt from the current drive record.
    /// </summary>
    private FenveZa.Connection.CommsAddress _ctCommsAddress;
    #endregion

    #region Public Properties
    /// <summary>
    /// Replaced only through UpdateDiscoveredDrive; the derived getters read this record, so a swap
    /// changes all of them at once.
    /// </summary>
    public DiscoveredDrive CommsDiscoveredDrive { get; private set; }

    public CommsAddress Address
    {
      get { return CommsDiscoveredDrive.Address; }
    }

    public FenveZa.Connection.CommsAddress Address2
    {
      get
      {
        // The converted address is cached on first use, and is rebuilt after
        // UpdateDiscoveredDrive replaces the drive.
        return _ctCommsAddress ??
               (_ctCommsAddress = AddressHelpers.Convert(CommsDiscoveredDrive.Address, CommsDiscoveredDrive.Protocol.ComPort));
      }
    }


    public string ConnectionAddress
    {
      get
      {
        // RTU devices show the serial port plus the drive's primary address text, e.g. port 3 and
        // address text "1" give "COM3:1"; Ethernet shows the IP address; any other protocol shows
        // "-".
        switch (CommsDiscoveredDrive.Protocol.Value)
        {
          case Protocol.T_PROTOCOL.RTU:

            return
              "COM" + CommsDiscoveredDrive.Protocol.ComPort + ":" + CommsDiscoveredDrive.Address.PrimaryAddressAsString;

          case Protocol.T_PROTOCOL.ETHERNET:

            return CommsDiscoveredDrive.Address.IpAddress.ToString();
        }

        return "-";
      }
    }

    public UInt64 SerialNumber
    {
      get
      {
        UInt64 serial;
        // The parse result is ignored: text that is null, empty, non-numeric or larger than UInt64
        // leaves serial at 0, so such text reads as 0.
        UInt64.TryParse(this.CommsDiscoveredDrive.SerialNumber, out serial);

        return serial;
      }
    }

    public int BaudRate
    {
      get
      {
        // Only RTU reports its own rate; other protocols and RTU rates outside the four listed
        // fall through to 19200.
        if (CommsDiscoveredDrive.Protocol.Value == Protocol.T_PROTOCOL.RTU)
        {
          switch (CommsDiscoveredDrive.Protocol.BaudRate)
          {
            case FenveZa.CommsServer.BaudRate.T_BAUD_RATE.BAUD_19200: return 19200;
            case FenveZa.CommsServer.BaudRate.T_BAUD_RATE.BAUD_38400: return 38400;
            case FenveZa.CommsServer.BaudRate.T_BAUD_RATE.BAUD_57600: return 57600;
            case FenveZa.CommsServer.BaudRate.T_BAUD_RATE.BAUD_115200: return 115200;
          }
        }

        return 19200;
      }
    }

    public DriveType DriveType
    {
      // Cast straight from the record's numeric code, so a code with no named DriveType member
      // still yields a value.
      get { return (DriveType)this.CommsDiscoveredDrive.DriveType; }
    }

    /// <summary>
    /// Set at construction, from the type lookup or, for unconfigured nodes, from the node's own
    /// type name; empty when the lookup has no entry.
    /// </summary>
    public string DriveTypeName { get; set; }

    public string DriveName
    {
      // Null becomes empty so InBootloader can call ToLower without a null check; surrounding
      // spaces are trimmed.
      get { return CommsDiscoveredDrive.DriveName != null ? CommsDiscoveredDrive.DriveName.Trim() : string.Empty; }
    }

    public bool InBootloader
    {
      // Case-insensitive substring test, e.g. "BOOTLOADER" and "Reboot" both give true; an empty
      // name gives false.
      get { return this.DriveName.ToLower().Contains("boot"); }
    }

    public DiscoveryStatus DiscoveredStatus { get; set; }

    public DeviceValidity Validity { get; set; }

    public bool IsDriveUsingLinkLocalAddress
    {
      // IPAddress.Address keeps the first octet in the lowest byte, so for 169.254.x.y the low 16
      // bits are 254*256 + 169 = 0xFEA9; non-IP addresses short-circuit to false.
      get { return Address.IsIPBased && (Address.IpAddress.Address & 0x0000ffff) == 0xfea9; } // LSW is 169.254
    }

    public bool IsSelected
    {
      get { return _isSelected; }
      set
      {
        // Only a real change raises PropertyChanged, so repeated sets with the same value notify
        // nothing.
        if (value != _isSelected)
        {
          _isSelected = value;
          this.RaisePropertyChanged("IsSelected");
        }
      }
    }

    public bool IsSelectable
    {
      get { return _isSelectable; }
      set
      {
        if (value == _isSelectable) return;
        _isSelectable = value;
        this.RaisePropertyChanged("IsSelectable");
      }
    }

    public bool Ignore { get; set; }

    public bool IsIdentifiable
    {
      // Identifying is offered only once a caller has assigned IdentifyCommand.
      get { return IdentifyCommand != null; }
    }

    public ICommand IdentifyCommand { get; set; }

    public ICommand ConfigureAddressCommand { get; set; }

    /// <summary>
    /// Left null by every constructor; until it is assigned, WorkOutWhyUnreachable can only report
    /// an unknown interface and Refresh cannot move the device to Discovered.
    /// </summary>
    public NetworkInterfaceData PcNetworkInterface { get; internal set; }

    public bool IsUnreachable
    {
      get { return DiscoveredStatus == DiscoveryStatus.Unreachable; }
    }



    public string UnreachableReason
    {
      get
      {
        // Recomputed on every read, so it follows changes to the status, the interface or the
        // drive record.
        WorkOutWhyUnreachable();
        return _unreachableReason;
      }
    }

    public string UnreachableReasonDetail
    {
      get
      {
        // Computed only while the stored detail is empty; otherwise the value last written by
        // WorkOutWhyUnreachable or Refresh is returned.
        if (string.IsNullOrEmpty(_unreachableReasonDetail))
          WorkOutWhyUnreachable();

        return _unreachableReasonDetail;
      }
    }

    public DiscoveryWarning Warning { get; private set; }

    public string StatusText { get; set; }
    #endregion

    #region Events
    /// <summary>
    /// Informs any listeners of updates to the discovery status of this device.
    /// </summary>
    public event EventHandler Updated;
    #endregion

    #region Methods
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="commsDiscoveredDrive">DiscoveredDrive object returned from various comms server to support discovery process.</param>
    public DiscoveredDevice(DiscoveredDrive commsDiscoveredDrive)
    {
      // This constructor leaves DiscoveredStatus at its enum default and does not run
      // CheckForWarnings, so Warning keeps its default value.
      this.CommsDiscoveredDrive = commsDiscoveredDrive;
      this.PcNetworkInterface = null;
      this.DriveTypeName = GetTypeName(commsDiscoveredDrive);
    }

    public DiscoveredDevice(DiscoveredDrive commsDiscoveredDrive, DiscoveryStatus status)
    {
      this.CommsDiscoveredDrive = commsDiscoveredDrive;
      this.DiscoveredStatus = status;
      // Status must be assigned first because CheckForWarnings reads it.
      this.CheckForWarnings();
      this.PcNetworkInterface = null;
      this.DriveTypeName = GetTypeName(commsDiscoveredDrive);
    }

    public DiscoveredDevice(DiscoveredUnconfiguredNode unreachableDrive)
    {
      // An unconfigured node has no drive record, so a minimal one is built from its protocol and
      // address; the empty name keeps DriveName and InBootloader usable.
      this.CommsDiscoveredDrive = new DiscoveredDrive(unreachableDrive.Protocol, unreachableDrive.Address);
      this.CommsDiscoveredDrive.DriveName = string.Empty;
      this.DiscoveredStatus = DiscoveryStatus.Unreachable;
      this.PcNetworkInterface = null;
      this.DriveTypeName = unreachableDrive.TypeName;
    }

    /// <summary>
    /// Method called to request dive to identify itself (toggle the status within the STAT status word).
    /// </summary>
    public void IdentifyFlash()
    {
      // Both command methods do nothing when no command is assigned or CanExecute refuses this
      // device.
      if (IdentifyCommand != null && IdentifyCommand.CanExecute(this))
        IdentifyCommand.Execute(this);
    }

    /// <summary>
    /// Method called to allow user to configure the target drive's IP address details (DHCP or Static IP).
    /// </summary>
    public bool ConfigureAddress()
    {
      if (ConfigureAddressCommand != null && ConfigureAddressCommand.CanExecute(this))
        ConfigureAddressCommand.Execute(this);

      // Returns true whether or not the command ran, so the result does not say that the address
      // was changed.
      return true;
    }

    /// <summary>
    /// Method called to request an associated refresh in the discovery status.
    /// </summary>
    public void Refresh()
    {
      // Only IP devices can be promoted: one marked Unreachable that now shares the PC interface's
      // subnet becomes Discovered with its reasons cleared and its warning recomputed. Updated is
      // raised in every case.
      if( CommsDiscoveredDrive.Address.IsIPBased )
      {
        NetworkInterfaceData pcNetworkInterface = this.PcNetworkInterface;
        
        if( pcNetworkInterface != null && pcNetworkInterface.IsOnSameSubnet( Address.IpAddress ) && this.DiscoveredStatus == DiscoveryStatus.Unreachable )
        {
          this.DiscoveredStatus = DiscoveryStatus.Discovered;
          _unreachableReason = string.Empty;
          _unreachableReasonDetail = string.Empty;
          this.CheckForWarnings();
        }
      }
        
      // Inform datacontext (view) that something has been updated.
      EventHandler handler = Updated;
      if (handler != null) handler(this, EventArgs.Empty);
    }

    /// <summary>
    /// Any required cleanup actions.
    /// </summary>
    public void Dispose()
    {
    }

    internal void WorkOutWhyUnreachable()
    {
      // Every return path below writes both reason fields, so text from an earlier call is always
      // replaced.
      if( !IsUnreachable )
      {
        // Cannot see any reason why it might be unreachable...
        _unreachableReason = string.Empty;
        _unreachableReasonDetail = string.Empty;
        return;
      }

      CommsAddress address = this.CommsDiscoveredDrive.Address;
      NetworkInterfaceData pcNetworkInterface = this.PcNetworkInterface;

      if( pcNetworkInterface == null )
      {
        _unreachableReason = "*Unknown interface*";
        _unreachableReasonDetail = "Network interface device is on could not be established.";
        return;
      }

      // Computed up front but consulted only on the path where the drive is not link-local and
      // neither side uses DHCP.
      bool isOnSameSubnet = pcNetworkInterface.IsOnSameSubnet( Address.IpAddress );

      // Link-local branch: the drive holds a 169.254 address, and the reason depends on which side
      // uses DHCP.
      if( IsDriveUsingLinkLocalAddress )
      {
        // With DHCP on the PC interface, a drive that has not acquired a lease is reported as
        // still acquiring, and one that reports a lease is reported as having no DHCP address.
        if( pcNetworkInterface.DhcpEnabled )
        {

          if( !address.DhcpAcquired )
          {
            _unreachableReason = UnreachableDeviceStrings.AquiringDhcpAddress;
            _unreachableReasonDetail = _unreachableReason;
            return;
          }
          else
          {
            _unreachableReason = UnreachableDeviceStrings.NoDhcpAddress;
            _unreachableReasonDetail = UnreachableDeviceStrings.NoDhcpAddress;
            return;
          }
        }
        // PC is static but the drive is set for DHCP.
        if( address.DhcpEnabled )
        {
          // Where did the drive pick this up from?
          _unreachableReason = UnreachableDeviceStrings.ShouldNotUseDhcp;
          _unreachableReasonDetail = UnreachableDeviceStrings.ShouldNotUseDhcpEx;
          return;
        }

        // It's neither our DHCP service or the drive's fault...
        _unreachableReason = UnreachableDeviceStrings.InvalidIpAddress;
        _unreachableReasonDetail = UnreachableDeviceStrings.InvalidIpAddressLinkLocalEx;
        return;
      }
      else
      {
        // Routable address with DHCP on the PC: checked in the order drive DHCP off, lease not yet
        // acquired, then lease held on a different subnet.
        if( pcNetworkInterface.DhcpEnabled )
        {
          if( !address.DhcpEnabled )
          {
            _unreachableReason = UnreachableDeviceStrings.DifferentSubnetNoDhcp;
            _unreachableReasonDetail = UnreachableDeviceStrings.DifferentSubnetNoDhcpEx;
            return;
          }

          if( !address.DhcpAcquired )
          {
            _unreachableReason = UnreachableDeviceStrings.AquiringDhcpAddress;
            _unreachableReasonDetail = UnreachableDeviceStrings.AquiringDhcpAddress;
            return;
          }

          _unreachableReason = UnreachableDeviceStrings.DifferentSubnetDhcp;
          _unreachableReasonDetail = UnreachableDeviceStrings.DifferentSubnetDhcpEx;
          return;
        }

        if( address.DhcpEnabled )
        {
          // Drive is using DHCP but our PC Ethernet interface is not - must have been preconfigured?
          _unreachableReason = UnreachableDeviceStrings.DeviceOnDhcpButNotPc;
          _unreachableReasonDetail = UnreachableDeviceStrings.DeviceOnDhcpButNotPcEx;
          return;
        }

        // From here both the PC and the drive are static; a mismatch under the PC interface's
        // subnet test is reported first.
        if( !isOnSameSubnet )
        {
          _unreachableReason = UnreachableDeviceStrings.NotOnSameSubnet;
          _unreachableReasonDetail = UnreachableDeviceStrings.NotOnSameSubnetEx;
          return;
        }

        IPAddress driveSubnetMask;
        if( IPAddress.TryParse( address.Netmask.Trim(new [] {'(', ')'}), out driveSubnetMask ) )
        {
          // Repeats the subnet test with the drive's own mask in place of the PC's; a failure is
          // reported with both masks in the text.
          if( !NetworkInterfaceData.IsOnSameSubnet( Address.IpAddress, driveSubnetMask, pcNetworkInterface.IpAddress ) )
          {
            _unreachableReason = string.Format(UnreachableDeviceStrings.DeviceNetmaskTooTight, pcNetworkInterface.Netmask, driveSubnetMask);
            _unreachableReasonDetail = UnreachableDeviceStrings.DeviceNetmaskTooTightEx;
            return;
          }
        }

        // Same subnet, compatible masks, both static: no configuration cause is found, so the
        // device is reported as not responding.
        _unreachableReason = UnreachableDeviceStrings.DeviceOnSameSubnetNotResponding;
        _unreachableReasonDetail = UnreachableDeviceStrings.DeviceOnSameSubnetNotRespondingEx;
        return;
      }
    }

    internal bool DiscoveredDriveMatch(DiscoveredDrive discoveredDrive)
    {
      // Devices match only on the same protocol: RTU needs the same primary address text, baud
      // rate and COM port; Ethernet needs only the same primary address text; any other protocol
      // never matches.
      var matched = false;

      if (discoveredDrive.Protocol.Value == CommsDiscoveredDrive.Protocol.Value)
      {
        if (discoveredDrive.Protocol.Value == Protocol.T_PROTOCOL.RTU)
        {
          if ((discoveredDrive.Address.PrimaryAddressAsString == CommsDiscoveredDrive.Address.PrimaryAddressAsString)
              && (discoveredDrive.Protocol.BaudRate == CommsDiscoveredDrive.Protocol.BaudRate)
              && (discoveredDrive.Protocol.ComPort == CommsDiscoveredDrive.Protocol.ComPort)
             )
            matched = true;
        }
        else if (discoveredDrive.Protocol.Value == Protocol.T_PROTOCOL.ETHERNET)
        {
          if (discoveredDrive.Address.PrimaryAddressAsString == CommsDiscoveredDrive.Address.PrimaryAddressAsString)
            matched = true;
        }
      }

      return matched;
    }

    /// <summary>
    /// Checks for any potential device warnings (such as using DHCP and not yet acquired an address). The result is then placed in the public <see cref="Warning"/> property.
    /// </summary>
    private void CheckForWarnings()
    {
      // A warning is set only for a Discovered IP device that has DHCP enabled but no lease yet;
      // every other state resets it to None.
      if (DiscoveredStatus == DiscoveryStatus.Discovered && CommsDiscoveredDrive.Address.IsIPBased && CommsDiscoveredDrive.Address.DhcpEnabled && !CommsDiscoveredDrive.Address.DhcpAcquired)
      {
        this.Warning = DiscoveryWarning.DeviceAquiringDhcp;
      }
      else
      {
        this.Warning = DiscoveryWarning.None;
      }
      // Notifies on every call, even when the warning value has not changed.
      RaisePropertyChanged("Warning");
    }

    /// <summary>
    /// Called to update the CommsDiscoveredDrive object. Only used by the <see cref="DiscoveryController.RestartDiscovery"/> method to update the local collection of devices.
    /// </summary>
    /// <param name="commsDiscoveredDrive"></param>
    internal void UpdateDiscoveredDrive(DiscoveredDrive commsDiscoveredDrive)
    {
      // Cached Address2 is cleared here.
      _ctCommsAddress = null;
      // Derived getters now read the new record; DriveTypeName, DiscoveredStatus and Warning are
      // left as they were, and listeners are told through Updated rather than per-property
      // PropertyChanged.
      CommsDiscoveredDrive = commsDiscoveredDrive;
      // Inform datacontext (view) that something has been updated.
      EventHandler handler = Updated;
      if (handler != null) handler(this, EventArgs.Empty);
    }

    private static string GetTypeName(DiscoveredDrive drive)
    {
      // The table is rebuilt on every call; keys pack the drive type into the high byte and the
      // derivative into the low byte.
      var driveTypes = new Dictionary<int, string>
                       {
                         { (0x01 << 8) + 0x01, "Unidrive M100"},
                         { (0x01 << 8) + 0x02, "Unidrive M101"},
                         { (0x01 << 8) + 0x03, "Unidrive M200"},
                         { (0x01 << 8) + 0x04, "Unidrive M201"},
                         { (0x01 << 8) + 0x05, "Unidrive M300"},
                         { (0x01 << 8) + 0x06, "Unidrive M400"},
                       
                         { (0x00 << 8) + 0x05, "Unidrive M600"},
                       
                         { (0x00 << 8) + 0x01, "Unidrive M700"},
                         { (0x00 << 8) + 0x02, "Unidrive M701"},
                         { (0x00 << 8) + 0x03, "Unidrive M702"},
                         { (0x00 << 8) + 0x1f, "Unidrive M708"},
                         { (0x00 << 8) + 0x20, "Unidrive M709"},
       
                         { (0x00 << 8) + 0x11, "Digitax M750"},
                         { (0x00 << 8) + 0x10, "Digitax M751"},
                         { (0x00 << 8) + 0x0f, "Digitax M753"},
                         { (0x00 << 8) + 0x12, "Digitax M754"},
                       
                         { (0x01 << 8) + 0x08, "Commander C200"},
                         { (0x01 << 8) + 0x09, "Commander C300"},
                         { (0x01 << 8) + 0x0b, "Commander ID300"},
                         { (0x01 << 8) + 0x0a, "Commander ID302"},
                         { (0x01 << 8) + 0x16, "KBG3"},
                         { (0x01 << 8) + 0x07, "Unidrive HS30"},
                         { (0x00 << 8) + 0x0c, "Unidrive HS70"},
                         { (0x00 << 8) + 0x0d, "Unidrive HS71"},
                         { (0x00 << 8) + 0x0e, "Unidrive HS72"},
          { (0x00 << 8) + 0x07, "LANTERIX100"},
          { (0x00 << 8) + 0x08, "Elevator E200"},
                         
          { (0x00 << 8) + 0x09, "Elevator E300"},
                         { (0x00 << 8) + 0x21, "Elevator E810"},
                         { (0x00 << 8) + 0x0a, "HVAC Drive H300"},
                         { (0x00 << 8) + 0x0b, "Powerdrive F300"},

                         { (0x00 << 8) + 0x32, "EVC1080B-J1-24"},
                         { (0x00 << 8) + 0x33, "EVC1080B-K1-24"},
                         { (0x00 << 8) + 0x34, "EVC1080B-L1-24"},
                         { (0x00 << 8) + 0x35, "EVC1110B-K1-24"},
                         { (0x00 << 8) + 0x36, "EVC1110B-K2-24"},
                         { (0x00 << 8) + 0x37, "EVC1110B-K1-24"},
                         { (0x00 << 8) + 0x38, "EVC1110B-L1-24"},
                         { (0x00 << 8) + 0x39, "EVC1150B-J1-14"},
                         { (0x00 << 8) + 0x3a, "EVC1185B-K1-14"},
                         { (0x00 << 8) + 0x3b, "EVC1150B-K1-14"},
                         { (0x00 << 8) + 0x3c, "EVC1150B-L1-14"},
                         { (0x00 << 8) + 0x3d, "EVC1150B-J1-24"},
                         { (0x00 << 8) + 0x3e, "EVC1150B-K2-24"},
                         { (0x00 << 8) + 0x3f, "EVC1150B-K1-24"},
                         { (0x00 << 8) + 0x40, "EVC1150B-L1-24"},
                         { (0x00 << 8) + 0x41, "EVC1185B-J1-24"},
                         { (0x00 << 8) + 0x42, "EVC1185B-K2-24"},
                         { (0x00 << 8) + 0x43, "EVC1185B-K1-24"},
                         { (0x00 << 8) + 0x44, "EVC1185B-L1-24"}
                       };

      string name;
      // E.g. DriveType 1 and Derivative 3 give 256 + 3 = 259; a key absent from the table yields
      // an empty name.
      var derivative = (drive.DriveType << 8) + drive.Derivative;
      if (!driveTypes.TryGetValue(derivative, out name))
        return string.Empty;

      return name;
    }
    #endregion
  }
}
