/*
 * Backs a WPF dialog that edits a device communications address for one of four protocols
 * (Ethernet, RTU serial, Bluetooth LE, TwinCAT ADS), and keeps the editable fields of every
 * protocol at the same time. CommsAddressType holds the active protocol, and the Protocol,
 * SelectedAddressType and validation members all branch on it. Switching Protocol first caches the
 * current protocol's fields as a CommsAddress, then loads either that protocol's cached address or
 * its default through UpdateAddressViewModelProperties. Validation is exposed as IsValid and
 * through the IDataErrorInfo indexer, and the indexer raises IsValid on every lookup.
 * NewCommsAddress builds the result from the active protocol's fields, reusing the slot of the
 * address the dialog was opened with.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using FenveZa.Connection;
using FenveZa.Common.Utils.MVVM.ViewModels;
using NLog;
using Microsoft.Expression.Interactivity.Core;
using FenveZa.Common.WPFUserControls.Strings;
using FenveZa.Common.WPFUserControls.CommsType;
using System.IO.Ports;

namespace FenveZa.Common.WPFUserControls.ViewModels
{
    public class CommsAddressPropertiesViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Private fields

        /// <summary>
        /// Value behind DefaultIPAddress, which GetIPAddress also falls back to when an address
        /// string cannot be parsed.
        /// </summary>
        private static readonly IPAddress DefaultIPAddressInternal = new IPAddress(1677830336L);
        private const int MinComPort = 1;
        private const int MaxComPort = 255;
        private const int DefaultRtuAddressInternal = 1;
        /// <summary>
        /// Upper bound of 2^48 - 1, so a Bluetooth address typed as a decimal integer must fit in
        /// 48 bits.
        /// </summary>
        private const UInt64 MaxBluetoothAddressValue = 0xffffffffffff;
        private const UInt64 MinBluetoothAddressValue = 0x0;

        private static readonly IPAddress DefaultNetmask = new IPAddress(0xffffff);
        private static readonly IPAddress DefaultGateway = new IPAddress(0xfe00a8c0);

        private int _rtuAddress;
        private int _baudRate = 19200;
        private string _bluetoothAddress;
        private string _twinCATADSAddress;
        private int _twinCATADSPort;
        /// <summary>
        /// Order must match the Protocols enum values 0 to 3, because CurrentProtocolText indexes
        /// this array with (int)Protocol.
        /// </summary>
        private readonly string[] _protocols = { SR.EthernetSettingsString, SR.RTUSettingsString, SR.BluetoothLESettings, SR.TwinCATADSSettingsString };
        private int _comPortNumber;
        private string _comPortText;
        private bool _isValidComPortInteger;
        private IPAddress _ipAddress;
        private bool _isValidIPAddress;
        private bool _isValidNetmaskAddress;
        private bool _isValidGatewayAddress;
        private bool _allowProtocolChange;
        private bool _showProtocol;
        /// <summary>
        /// One slot per protocol; null means that protocol has not been left yet.
        /// UpdateCachedAddress fills the slot of the protocol being left, and the Protocol setter
        /// reads the slot of the protocol being entered.
        /// </summary>
        private IDictionary<Protocols, CommsAddress> _cachedAddress = new Dictionary<Protocols, CommsAddress> { { Protocols.Ethernet, null }, { Protocols.RTU, null }, { Protocols.BluetoothLE, null }, { Protocols.TwinCATADS, null } };
        private CommsAddress _defaultIpAddress;
        private CommsAddress _defaultRtuAddress;
        private CommsAddress _defaultBluetoothLEAddress;
        private CommsAddress _defaultTwinCATADSAddress;

        //Network page items
        private const int MinTcpPortNumber = 0;
        private const int MaxTcpPortNumber = 65535;
        private bool _isValidTcpPortInteger;
        /// <summary>
        /// Used whenever TcpPort is set to 0 and whenever TcpPortText is not an integer.
        /// </summary>
        private const int DefaultTcpPortNumberInternal = 6160;
        private int _tcpPort;
        private string _tcpPortText;
        private IPAddress _gatewayAddress = DefaultGateway;
        private IPAddress _netmask = DefaultNetmask;
        private bool _dhcpEnabled;
        private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// When DHCP is shown and on, this decides whether the IP address stays editable and
        /// whether IsValidEthernetSettings still checks it.
        /// </summary>
        private bool _enableIpAddressIfDhcpSet = true;

        public bool ShowTcpPort { get; set; } = true;

        // If DHCP is true, the ip address can be either the manually entered (true) or the dhcp applied value (false)
        public bool IpAddressEnabled { get; set; } = true;

        /// <summary>
        /// Same role as _enableIpAddressIfDhcpSet, but for the netmask and gateway. It starts
        /// false, so with DHCP on those two fields are disabled by default.
        /// </summary>
        private bool _enableNetmaskAndGatewayIfDhcpSet;

        // If DHCP is true, the netmask and gateway address can be either manually entered (true) or the dhcp applied value (false)
        public bool NetmaskAndGatewayEnabled { get; set; } = true;

        #endregion

        #region .ctor

        /// <summary>
        /// Order matters here. PopulatePossibleComPorts sets _comPortNumber to the first detected
        /// port before the RTU default is built from it. CommsAddressType must exist before any
        /// Default* setter runs, because each setter reads Protocol.
        /// </summary>
        public CommsAddressPropertiesViewModel()
        {
            PopulatePossibleComPorts();
            PopulateBaudRates();

            // Without this line, the Default* setters below would dereference a null
            // CommsAddressType through Protocol.
            CommsAddressType = new CommsAddressType(FenveZa.Connection.Protocol.Ethernet);

            // rtu default address object is required for setting the com port number
            DefaultRtuAddress = CommsAddress.CreateRTUAddress(DefaultRtuAddressInternal, 0, _comPortNumber);

            // ip default address object is required for setting the tcp port number
            DefaultIPAddress = CommsAddress.CreateIPAddress(DefaultIPAddressInternal, -1, DefaultTcpPortNumberInternal);

           // Each default setter also writes its protocol's field value, unless that protocol is
           // already active with a value set.
           DefaulBluetoothLEAddress = CommsAddress.CreateBluetoothAddress("0");

            DefaultTwinCATADSAddress = new CommsAddress("0.0.0.0.0.0", FenveZa.Connection.Protocol.TwinCATADS);

            // Each call switches SelectedAddressType to that address's protocol and fills its
            // fields. Ethernet is loaded last, so the dialog starts on Ethernet with all four
            // field sets populated.
            UpdateAddressViewModelProperties(DefaulBluetoothLEAddress);
            UpdateAddressViewModelProperties(DefaultRtuAddress);
            UpdateAddressViewModelProperties(DefaultTwinCATADSAddress);
            UpdateAddressViewModelProperties(DefaultIPAddress);

            // Protocol selection is hidden and locked by default. Callers enable it through
            // AllowProtocolChange, which also turns on ShowProtocol.
            ShowProtocol = false;
            AllowProtocolChange = false;
        }

        /// <summary>
        /// When commsAddress is null, OldCommsAddress stays null, so NewCommsAddress later uses
        /// fixed slots instead of a copied one.
        /// </summary>
        public CommsAddressPropertiesViewModel(CommsAddress commsAddress) : this()
        {
            // If no current address, don't cache and defaul values stand
            if (commsAddress == null)
            {
                return;
            }

            // Set only here, and NewCommsAddress reads it only for its Slot.
            OldCommsAddress = commsAddress;
            
            // If we have a real address, use
            UpdateAddressViewModelProperties(commsAddress);
        }

        /// <summary>
        /// Runs after the other two constructors, so PossibleBaudRates is already filled by
        /// PopulateBaudRates when it is checked.
        /// </summary>
        public CommsAddressPropertiesViewModel(CommsAddress commsAddress, int baudRate) : this(commsAddress)
        {
            if(!PossibleBaudRates.Contains(baudRate))
            {
                throw new ArgumentOutOfRangeException("baudRate");
            }
            // Writes the field directly, so no BaudRate change notification is raised during
            // construction.
            _baudRate = baudRate;
        }

        #endregion

        

        #region Data

        /// <summary>
        /// The comms that was used to open this dialog box
        /// </summary>
        public CommsAddress OldCommsAddress { get; private set; }

        /// <summary>
        /// The default Rtu address
        /// </summary>
        public CommsAddress DefaultRtuAddress
        {
            get { return _defaultRtuAddress; }
            set
            {
                _defaultRtuAddress = value;

                // Keeps a user-entered RTU address while RTU is active. In every other case it
                // copies the default's address and COM port.
                if (Protocol == Protocols.RTU && _rtuAddress != 0)
                {
                    return;
                }

                RtuAddress = _defaultRtuAddress.PrimaryAddressAsInteger;
                _comPortNumber = _defaultRtuAddress.ComPort;
                // The COM port fields are written directly instead of through ComPortText, so no
                // ComPortPresent or SerialLatencyValid notification is raised here.
                _comPortText = _comPortNumber.ToString();
            }
        }

        /// <summary>
        /// The Default IP Address
        /// </summary>
        public CommsAddress DefaultIPAddress
        {
            get { return _defaultIpAddress; }
            set
            {
                _defaultIpAddress = value;

                // Keeps the current IP while Ethernet is active and an address is set. Otherwise
                // it takes the default's address.
                if (Protocol == Protocols.Ethernet && _ipAddress != null)
                {
                    return;
                }

                IPAddress = DefaultIPAddress.NetIPAddress;
            }
        }

        public CommsAddress DefaulBluetoothLEAddress
        {
            get { return _defaultBluetoothLEAddress; }
            set
            {
                _defaultBluetoothLEAddress = value;

                if (Protocol == Protocols.BluetoothLE && _bluetoothAddress != null)
                {
                    return;
                }

                // The field is set to the literal "0" and does not read the assigned CommsAddress.
                BluetoothAddress = "0";
            }
        }

        public CommsAddress DefaultTwinCATADSAddress
        {
            get { return _defaultTwinCATADSAddress; }
            set
            {
                _defaultTwinCATADSAddress = value;

                if (Protocol == Protocols.TwinCATADS && _twinCATADSAddress != null)
                {
                    return;
                }

                // As with Bluetooth, the field gets a literal value, not one read from the
                // assigned address.
                TwinCATADSAddress = "0.0.0.0.0.0";
            }
        }

        /// <summary>
        /// Builds a new CommsAddress on each get from the active protocol's fields. With an
        /// original address, its Slot is carried over. Without one, Ethernet uses slot -1, RTU and
        /// TwinCAT use 0, and Bluetooth uses the constructor that takes no slot.
        /// </summary>
        public CommsAddress NewCommsAddress
        {
            get
            {
                if (OldCommsAddress != null)
                {
                    if (CommsAddressType.IsEthernet)
                    {
                        return new CommsAddress(IPAddress, OldCommsAddress.Slot, _tcpPort);
                    }

                    if (CommsAddressType.IsBluetooth)
                    {
                        return new CommsAddress(BluetoothAddress, OldCommsAddress.Slot, FenveZa.Connection.Protocol.BluetoothLE);
                    }

                    if(CommsAddressType.IsTwinCATADS)
                    {
                        return CommsAddress.CreateTwinCATADSAddress(TwinCATADSAddress, TwinCATADSPort, OldCommsAddress.Slot);
                    }

                    return new CommsAddress(RtuAddress, OldCommsAddress.Slot, _comPortNumber);
                }

                if (CommsAddressType.IsEthernet)
                {
                    return new CommsAddress(IPAddress, -1, _tcpPort);
                }

                if (CommsAddressType.IsBluetooth)
                {
                    return new CommsAddress(BluetoothAddress, FenveZa.Connection.Protocol.BluetoothLE);
                }

                if (CommsAddressType.IsTwinCATADS)
                {
                    return CommsAddress.CreateTwinCATADSAddress(TwinCATADSAddress, TwinCATADSPort, 0);
                }

                return new CommsAddress(RtuAddress, 0, _comPortNumber);
            }
        }

        /// <summary>
        /// Fixed range 1 to 247, used by IsValidRtuAddress, the indexer message and
        /// RtuAddressToolTip.
        /// </summary>
        public int MinRtuAddress
        {
            get
            {
                // It is possible that the minimum download address UIVariable is not set from the service at this point
                return 1;
            }
        }

        public int MaxRtuAddress
        {
            get
            {
                // It is possible that the maximum download address UIVariable is not set from the service at this point
                return 247;
            }
        }

        public int[] PossibleComPorts { get; private set; }

        /// <summary>
        /// The constructor that takes a baud rate validates against this list. The BaudRate setter
        /// does not.
        /// </summary>
        public List<int> PossibleBaudRates { get; set; }

        public IEnumerable<string> PossibleProtocols { get { return _protocols; } }
        
        /// <summary>
        /// Returns a new single-item list holding only the default port on each get.
        /// </summary>
        public List<int> PossibleTcpPorts
        {
            get { return new List<int> { DefaultTcpPortNumberInternal }; }
        }

        /// <summary>
        /// Derived from CommsAddressType, not stored. Any address type that is not Ethernet,
        /// Bluetooth or TwinCAT reads as RTU.
        /// </summary>
        public Protocols Protocol
        {
            get
            {
                if (CommsAddressType.IsEthernet) { return Protocols.Ethernet; }
                if (CommsAddressType.IsBluetooth) { return Protocols.BluetoothLE; }
                if (CommsAddressType.IsTwinCATADS) { return Protocols.TwinCATADS; }
                return Protocols.RTU;
            }
            set
            {
                // Example: on Ethernet with a typed IP, switching to RTU stores the IP and port in
                // the Ethernet slot. Switching back to Ethernet restores them instead of the
                // default.
                if (value != Protocol)
                {
                    // Cache the current address so that the old info isn't lost when switching
                    UpdateCachedAddress();

                    // A ProtocolIndex outside 0 to 3 arrives as an undefined enum value, and this
                    // lookup throws KeyNotFoundException.
                    var cachedAddress = _cachedAddress[value];

                    // Use the cached address if available, otherwise use defaults
                    if (cachedAddress != null)
                    {
                        UpdateAddressViewModelProperties(cachedAddress);
                    }
                    else
                    {
                        // Picks the default for the target protocol. Any value not named here
                        // falls through to the RTU default.
                        var newProtocolDefaultAddress = value == Protocols.TwinCATADS ? DefaultTwinCATADSAddress :
                            value == Protocols.BluetoothLE ? DefaulBluetoothLEAddress :
                            value == Protocols.Ethernet ? DefaultIPAddress :
                            DefaultRtuAddress;

                        UpdateAddressViewModelProperties(newProtocolDefaultAddress);
                    }

                    // Notify that the address type has changed, potentially enabling/disabling
                    // confirm button on the comms dialog
                    RaisePropertyChanged("Protocol");
                }
            }
        }
        
        public IPAddress Netmask
        {
            get { return _netmask; }

            set
            {
                // The static Equals handles null on either side, so assigning null when the value
                // is already null raises nothing.
                if (Equals(value, _netmask)) return;

                _netmask = value;

                RaisePropertyChanged("Netmask");
            }
        }

        public IPAddress GatewayAddress
        {
            get { return _gatewayAddress; }
            
            set
            {
                if (Equals(value, _gatewayAddress)) return;

                _gatewayAddress = value;

                RaisePropertyChanged("GatewayAddress");
            }
        }

        public bool DhcpEnabled
        {
            get { return _dhcpEnabled; }

            set
            {

                // Assigning the same value does nothing. A real change recomputes the two enabled
                // flags before notifying.
                if (value == _dhcpEnabled) return;

                _dhcpEnabled = value;
                UpdateDhcpDependentProperties();

                RaisePropertyChanged("DhcpEnabled");
            }
        }

        public bool ShowNetmask { get; set; }
        
        public bool ShowGateway { get; set; }

        public bool ShowDhcp { get; set; }

        /// <summary>
        /// Unlike DhcpEnabled, there is no equality check, so every assignment recomputes and
        /// re-raises the DHCP-dependent properties.
        /// </summary>
        public bool EnableIpAddressIfDhcpSet
        {
            get { return _enableIpAddressIfDhcpSet; }
            
            set
            {
                _enableIpAddressIfDhcpSet = value;
                UpdateDhcpDependentProperties();
            }
        }

        public bool EnableNetmaskAndGatewayIfDhcpSet
        {
            get { return _enableNetmaskAndGatewayIfDhcpSet; }
            
            set
            {
                _enableNetmaskAndGatewayIfDhcpSet = value;
                UpdateDhcpDependentProperties();
            }
        }

        public CommsAddressType CommsAddressType { get; private set; }

        /// <summary>
        /// The protocol is set first because the branches below read CommsAddressType. Only the
        /// fields of that protocol change, and the others keep their values. The serial branch uses
        /// int.Parse, so a PrimaryAddress that is not numeric throws FormatException.
        /// </summary>
        private void UpdateAddressViewModelProperties(CommsAddress commsAddress)
        {
            // Address type
            SelectedAddressType = commsAddress.Protocol;
            
            if(CommsAddressType.IsEthernet) // Ethernet
            {
                IPAddress = GetIPAddress(commsAddress);

                // Tcp port
                TcpPort = commsAddress.TcpPort;
                // Setting the text after TcpPort re-parses it and sets _isValidTcpPortInteger,
                // which IsValidEthernetSettings needs when ShowTcpPort is true.
                TcpPortText = commsAddress.TcpPort.ToString();
            }
            else if(CommsAddressType.IsBluetooth) // Bluetooth
            {
                BluetoothAddress = GetBluetoothAddress(commsAddress);
            }
            else if(CommsAddressType.IsTwinCATADS) // TwinCATADS
            {
                TwinCATADSAddress = GetTwinCATADSAddress(commsAddress);
                TwinCATADSPort = commsAddress.ADSPort;
            }
            else // Serial
            {
                RtuAddress = int.Parse(commsAddress.PrimaryAddress);
                // Going through ComPortText updates _comPortNumber and _isValidComPortInteger
                // along with the text.
                ComPortText = commsAddress.ComPort.ToString();
            }
        }

        /// <summary>
        /// Snapshots the active protocol's fields into its cache slot. The snapshot carries no real
        /// slot: Ethernet and RTU use -1, and Bluetooth and TwinCAT use constructors without one.
        /// </summary>
        private void UpdateCachedAddress()
        {
            CommsAddress commsAddress = null;

            switch (Protocol)
            {
                case Protocols.Ethernet:
                    // Cached address doesnt contain information about the slot used so set it to -1
                    commsAddress = new CommsAddress(IPAddress, -1, TcpPort);
                    break;
                case Protocols.RTU:
                    // Cached address doesnt contain information about the slot used so set it to -1
                    commsAddress = new CommsAddress(RtuAddress, -1, _comPortNumber);
                    break;
                case Protocols.BluetoothLE:
                    // Cached address doesnt contain information about the slot used
                    commsAddress = new CommsAddress(BluetoothAddress);
                    break;
                case Protocols.TwinCATADS:
                    // Cached address doesnt contain information about the slot used
                    commsAddress = new CommsAddress(TwinCATADSAddress + ":" + TwinCATADSPort.ToString());
                    break;
            }

            if(commsAddress != null)
            {
                _cachedAddress[Protocol] = commsAddress;
            }
        }

        #region These are the lovely wizard items we use for the protocol

        /// <summary>
        /// A plain cast in both directions, which relies on the enum numbering matching the order
        /// of PossibleProtocols.
        /// </summary>
        public int ProtocolIndex { get { return (int)Protocol; } set { Protocol = (Protocols)value; } }

        public bool ShowProtocol
        {
            get { return _showProtocol; }
            set
            {
                if (_showProtocol != value)
                {
                    _showProtocol = value;
                    RaisePropertyChanged("ShowProtocol");
                }
            }
        }

        /// <summary>
        /// Setting true also turns on ShowProtocol. Setting false leaves ShowProtocol as it is.
        /// </summary>
        public bool AllowProtocolChange
        {
            get
            {
                return _allowProtocolChange;
            }
            set
            {
                if (_allowProtocolChange != value)
                {
                    _allowProtocolChange = value;
                    RaisePropertyChanged("AllowProtocolChange");
                }

                if (value)
                {
                    ShowProtocol = true;
                }
            }
        }

        public string CurrentProtocolText
        {
            get
            {
                return _protocols[(Int32)Protocol];
            }
        }

        /// <summary>
        /// Raises BaudRate on every assignment, even with the same value.
        /// </summary>
        public int BaudRate { get { return _baudRate; } set { _baudRate = value; RaisePropertyChanged("BaudRate"); } }

        /// <summary>
        /// Whether the address is an Ethernet address (162's new drive dialog sets it from the drive type): true
        /// selects Ethernet, false RTU.
        /// </summary>
        public bool IsIPAddress
        {
            // Reads false for RTU, Bluetooth and TwinCAT alike.
            get { return Protocol == Protocols.Ethernet; }
            set { Protocol = value ? Protocols.Ethernet : Protocols.RTU; }
        }

        /// <summary>
        /// Changes the type directly. Unlike the Protocol setter, it neither caches the current
        /// fields nor loads any address, and it raises ProtocolIndex and ProtocolName but not
        /// Protocol.
        /// </summary>
        public Protocol SelectedAddressType
        {
            get { return CommsAddressType.ActiveAddressType; }
            set
            {
                if (CommsAddressType.ActiveAddressType != value)
                {
                    CommsAddressType.SetAddressType(value);

                    RaisePropertyChanged("ProtocolName");
                    RaisePropertyChanged("ProtocolIndex");
                    RaisePropertyChanged("SelectedAddressType");
                }
            }
        }
        
        public string ProtocolName
        {
            get
            {
                if (CommsAddressType.IsEthernet) { return SR.EthernetSettingsString; }
                if (CommsAddressType.IsBluetooth) { return SR.BluetoothLESettings; }
                if (CommsAddressType.IsTwinCATADS) { return SR.TwinCATADSSettingsString; }

                return SR.RTUSettingsString;
            }
        }

        #endregion

        /// <summary>
        /// No range check here; the range is enforced by IsValid and the indexer.
        /// </summary>
        public int RtuAddress
        {
            get { return _rtuAddress; }
            set
            {
                if (_rtuAddress != value)
                {
                    _rtuAddress = value;
                    RaisePropertyChanged("RtuAddress");
                }
            }
        }

        public string BluetoothAddress
        {
            get { return _bluetoothAddress; }
            set
            {
                if (_bluetoothAddress != value)
                {
                    _bluetoothAddress = value;
                    RaisePropertyChanged("BluetoothAddress");
                }
            }
        }

        public string TwinCATADSAddress
        {
            get { return _twinCATADSAddress; }
            set
            {
                if(_twinCATADSAddress != value)
                {
                    _twinCATADSAddress = value;
                    RaisePropertyChanged("TwinCATADSAddress");
                }
            }
        }

        public int TwinCATADSPort
        {
            get { return _twinCATADSPort; }
            set
            {
                if(_twinCATADSPort != value)
                {
                    _twinCATADSPort = value;
                    RaisePropertyChanged("TwinCATADSPort");
                }
            }
        }

        /// <summary>
        /// Stores the text as typed. A non-integer, for example "abc", clears
        /// _isValidComPortInteger and sets _comPortNumber to 0, which then fails IsValidComPort.
        /// </summary>
        public string ComPortText
        {
            get { return _comPortText; }
            set
            {
                _comPortText = value;
                var comPortNumberOrNull = GetValidInteger(value);
                _isValidComPortInteger = comPortNumberOrNull != null;
                _comPortNumber = comPortNumberOrNull != null ? (int)comPortNumberOrNull : 0;
                RaisePropertyChanged("ComPortPresent");
                RaisePropertyChanged("SerialLatencyValid");
            }
        }

        /// <summary>
        /// True when the port is out of range, since that error is reported elsewhere, or when it
        /// is among the detected ports. Example: with ports [3], entering 5 gives false and
        /// entering 0 gives true.
        /// </summary>
        public bool ComPortPresent
        {
            get { return !IsValidComPort() || PossibleComPorts.Contains(_comPortNumber); }
        }


        /// <summary>
        /// When ComPortPresent is false, the result is true without calling SerialLatencyHelper.
        /// Otherwise the helper decides from ComPortText.
        /// </summary>
        public bool SerialLatencyValid
        {
            get { return !ComPortPresent || SerialLatencyHelper.IsSerialLatencyValid(ComPortText); }
        }


        public IPAddress IPAddress
        {
            get { return _ipAddress; }
            set
            {
                if (!Equals(_ipAddress, value))
                {
                    _ipAddress = value;
                    RaisePropertyChanged("IPAddress");
                }
            }
        }

        /// <summary>
        /// Zero is stored as the default port. Example: setting 0 while _tcpPort is 6160 passes the
        /// inequality test, stores 6160 again and raises TcpPort.
        /// </summary>
        public int TcpPort
        {
            get { return _tcpPort; }
            set
            {
                if (_tcpPort != value)
                {
                    _tcpPort = value == 0 ? DefaultTcpPortNumberInternal : value;
                    RaisePropertyChanged("TcpPort");
                }
            }
        }

        /// <summary>
        /// Example: "abc" clears _isValidTcpPortInteger and sets TcpPort to the default. "70000"
        /// parses, so the flag is set and TcpPort becomes 70000, which then fails IsValidTcpPort.
        /// </summary>
        public string TcpPortText
        {
            get { return _tcpPortText; }
            set
            {
                _tcpPortText = value;
                var nullOrValidInt = GetValidInteger(value);
                _isValidTcpPortInteger = nullOrValidInt != null;
                TcpPort = _isValidTcpPortInteger ? (int)nullOrValidInt : DefaultTcpPortNumberInternal;
                // Raised here as well, on top of any raise from the TcpPort setter.
                RaisePropertyChanged(() => TcpPort);
            }
        }

        public string RtuAddressToolTip
        {
            get { return string.Format(SR.RTUAddressTooltip, MinRtuAddress, MaxRtuAddress); }
        }

        public string ComPortToolTip
        {
            get { return string.Format(SR.COMPortToolTip, MinComPort, MaxComPort); }
        }

        public string TcpPortToolTip
        {
            get { return string.Format(SR.TcpPortToolTip, MinTcpPortNumber, MaxTcpPortNumber); }
        }

        /// <summary>
        /// RTU needs both an address in 1 to 247 and a COM port in 1 to 255. Detection of the port
        /// and serial latency are not part of this check.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (CommsAddressType.IsEthernet) { return IsValidEthernetSettings(); }
                if (CommsAddressType.IsBluetooth) { return IsValidBluetoothAddress(); }
                if (CommsAddressType.IsTwinCATADS) { return IsValidTwinCATADSAddress(); }

                return IsValidRtuAddress() && IsValidComPort();
            }
        }

        /// <summary>
        /// Gets the SetLatencyTo1MsCommand
        /// </summary>
        public ICommand SetLatencyTo1MsCommand
        {
            get
            {
                return new ActionCommand(SetLatencyAndRefreshValue);
            }
        }

        /// <summary>
        /// Sets the COM port latency value to 1 ms and updates the "Set latency" button text to check the value
        /// </summary>
        private void SetLatencyAndRefreshValue()
        {
            SerialLatencyHelper.SetLatencyTo1Ms(ComPortText);
            RaisePropertyChanged("SerialLatencyValid");
        }

        #endregion Data

        /// <summary>
        /// Always empty; errors are reported per property through the indexer.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }
        
        /// <summary>
        /// Only four property names produce messages; any other name returns null. Raising IsValid
        /// on each lookup makes every binding validation refresh IsValid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;

                switch (columnName)
                {
                    case "RtuAddress":
                        if(!IsValidRtuAddress())
                        {
                            result = string.Format(SR.COMAddressRangeError, MinRtuAddress, MaxRtuAddress);
                        }
                        break;
                    case "ComPortText":
                        if (string.IsNullOrEmpty(_comPortText))
                        {
                            result = SR.COMSpecifiedError;
                        }
                        else if (!_isValidComPortInteger)
                        {
                            result = SR.COMIntegerError;
                        }
                        else if (!IsValidComPort())
                        {
                            result = string.Format(SR.COMPortRangeError, MinComPort, MaxComPort);
                        }
                        break;
                    case "TcpPortText":
                        // The range is checked on the parsed value first. Example: "abc" leaves
                        // TcpPort at the default, which is in range, so the integer error is shown
                        // instead.
                        if(!IsValidTcpPort())
                        {
                            result = string.Format(SR.TcpPortNumberRangerError, MinTcpPortNumber, MaxTcpPortNumber);
                        }else if(!_isValidTcpPortInteger)
                        {
                            result = SR.TcpPortIntegerError;
                        }
                        break;
                    case "Netmask":
                        if(!IsValidNetmask())
                        {
                            result = SR.NetmaskInvalid;
                        }
                        break;
                }

                RaisePropertyChanged("IsValid");
                return result;
            }
        }

        #region Private functions

        /// <summary>
        /// Tries the address's IP string, then the default address's string, and returns
        /// IPAddress.None if both fail to parse.
        /// </summary>
        private IPAddress GetIPAddress(CommsAddress commsAddress)
        {
            IPAddress ipAddress;
            if (!IPAddress.TryParse(commsAddress.IPAddress, out ipAddress))
            {
                if (!IPAddress.TryParse(DefaultIPAddress.IPAddress, out ipAddress))
                {
                    ipAddress = IPAddress.None;
                }
            }

            return ipAddress;
        }

        private string GetBluetoothAddress(CommsAddress commsAddress)
        {
            // Removes any '(' or ')' at either end. Example: "(1234)" gives "1234".
            return commsAddress.PrimaryAddress.Trim(new char[] { '(', ')' });
        }

        private string GetTwinCATADSAddress(CommsAddress commsAddress)
        {
            return commsAddress.TwinCATAdsAddress;
        }

        /// <summary>
        /// Decimal only: UInt64.TryParse with default styles rejects a "0x" prefix, and null or
        /// empty text fails to parse. Example: 281474976710656 (2^48) is rejected by the upper
        /// bound.
        /// </summary>
        private bool IsValidBluetoothAddress()
        {
            UInt64 macAddress;
            
            
            if(!UInt64.TryParse(BluetoothAddress, out macAddress)
               || macAddress < MinBluetoothAddressValue
               || macAddress > MaxBluetoothAddressValue)
            {
                return false;
            }

            return true;
        }

        private bool IsValidTwinCATADSAddress()
        {
            // Validity is delegated to CommsAddress.IsValid on the combined "address:port" string.
            var ads_address = new CommsAddress(TwinCATADSAddress + ":" + TwinCATADSPort.ToString(), FenveZa.Connection.Protocol.TwinCATADS);
            return ads_address.IsValid;
        }

        private bool IsValidRtuAddress()
        {
            return RtuAddress >= MinRtuAddress && RtuAddress <= MaxRtuAddress;
        }

        private bool IsValidComPort()
        {
            return _comPortNumber >= MinComPort && _comPortNumber <= MaxComPort;
        }

        private bool IsValidTcpPort()
        {
            return _tcpPort >= MinTcpPortNumber && _tcpPort <= MaxTcpPortNumber;
        }

        private bool IsValidNetmask()
        {
            if (Netmask == null) return false;

            var netmaskBytes = Netmask.GetAddressBytes();

            // GetAddressBytes is in network order. The reverse makes BitConverter on a
            // little-endian machine read the first octet as the most significant byte.
            Array.Reverse(netmaskBytes);

            uint netmaskAsInt = BitConverter.ToUInt32(netmaskBytes, 0);

            // The most significant bit must be set
            if ((netmaskAsInt & 0x80000000u) == 0)
            {
                return false;
            }

            // Bitshift away the unused bits at the least significant end
            while ((netmaskAsInt & 1) == 0)
            {
                netmaskAsInt = netmaskAsInt >> 1;
            }

            // Bitshift away the used bits until all the remaining bits are set to 0
            while((netmaskAsInt & 1) == 1)
            {
                netmaskAsInt = netmaskAsInt >> 1;
            }

            return netmaskAsInt == 0;
        }

        /// <summary>
        /// The IP check is skipped when DHCP is shown, on and the IP is not editable. Netmask and
        /// gateway are checked only when shown and editable. The TCP port is checked only when
        /// ShowTcpPort is set.
        /// </summary>
        private bool IsValidEthernetSettings()
        {
            // IsValidIPAddress is supplied from outside through its setter, not computed from
            // IPAddress.
            bool ipAddressValid = IsValidIPAddress || (ShowDhcp && DhcpEnabled && !EnableIpAddressIfDhcpSet);

            if (ipAddressValid && ShowNetmask && (!ShowDhcp || !DhcpEnabled || EnableNetmaskAndGatewayIfDhcpSet))
            {
                // Needs both the externally supplied flag and the contiguous-bit check of
                // IsValidNetmask.
                ipAddressValid = (IsValidNetmaskAddress && IsValidNetmask());
            }

            if (ipAddressValid && ShowGateway && (!ShowDhcp || !DhcpEnabled || EnableNetmaskAndGatewayIfDhcpSet))
            {
                ipAddressValid = IsValidGatewayAddress;
            }

            if (ipAddressValid && ShowTcpPort)
            {
                ipAddressValid = _isValidTcpPortInteger && IsValidTcpPort();
            }

            return ipAddressValid;
        }

        /// <summary>
        /// Returns null for null, empty, non-numeric or overflowing text, such as "99999999999",
        /// since int.TryParse fails on all of them.
        /// </summary>
        private static int? GetValidInteger(string text)
        {
            int? intValue = null;
            int parsedValue;
            if (int.TryParse(text, out parsedValue))
            {
                intValue = parsedValue;
            }
            return intValue;
        }

        /// <summary>
        /// Set through its public setter rather than derived here. A change raises IsValid.
        /// </summary>
        public bool IsValidIPAddress
        {
            get { return _isValidIPAddress; }
            set
            {
                if (_isValidIPAddress != value)
                {
                    _isValidIPAddress = value;
                    RaisePropertyChanged("IsValid");
                }
            }
        }

        public bool IsValidNetmaskAddress
        {
            get { return _isValidNetmaskAddress; }
            set
            {
                if (_isValidNetmaskAddress != value)
                {
                    _isValidNetmaskAddress = value;
                    RaisePropertyChanged("IsValid");
                }
            }
        }

        public bool IsValidGatewayAddress
        {
            get { return _isValidGatewayAddress; }
            set
            {
                if (_isValidGatewayAddress != value)
                {
                    _isValidGatewayAddress = value;
                    RaisePropertyChanged("IsValid");
                }
            }
        }
        
        /// <summary>
        /// Any exception from port enumeration is swallowed, leaving an empty list. The first
        /// detected port becomes ComPortText. With no ports, _comPortNumber stays 0, and the
        /// constructor's RTU default is built with port 0.
        /// </summary>
        void PopulatePossibleComPorts()
        {
            var possibleComPorts = new List<int>();
            try
            {
                var ports = from p in SerialPort.GetPortNames()
                            where p.StartsWith("COM",StringComparison.InvariantCultureIgnoreCase)
                            select p;

                foreach (string item in ports.ToArray())
                {
                    // A name whose remainder is not an integer is skipped.
                    var comPortNo = GetValidInteger(item.Replace("COM", ""));

                    if (comPortNo == null) continue;
                    possibleComPorts.Add((int)comPortNo);
                }
            }
            catch (Exception) { }

            PossibleComPorts = possibleComPorts.ToArray();

            if (possibleComPorts.Count > 0)
            {
                ComPortText = possibleComPorts[0].ToString();
            }
        }

        /// <summary>
        /// Ordered list whose first entry matches the initial _baudRate of 19200.
        /// </summary>
        void PopulateBaudRates()
        {
            var possibleBaudRates = new List<int>();
            possibleBaudRates.Add(19200);
            possibleBaudRates.Add(38400);
            possibleBaudRates.Add(57600);
            possibleBaudRates.Add(115200);
            PossibleBaudRates = possibleBaudRates;
        }


        /// <summary>
        /// Each field is enabled when DHCP is hidden or off, or when its enable flag allows editing
        /// under DHCP.
        /// </summary>
        private void UpdateDhcpDependentProperties()
        {
            var dhcpDisabled = !ShowDhcp || !_dhcpEnabled;

            IpAddressEnabled = EnableIpAddressIfDhcpSet || dhcpDisabled;
            NetmaskAndGatewayEnabled = EnableNetmaskAndGatewayIfDhcpSet || dhcpDisabled;

            RaisePropertyChanged("DhcpEnabled");
            RaisePropertyChanged("IpAddressEnabled");
            RaisePropertyChanged("NetmaskAndGatewayEnabled");
        }

        #endregion

        /// <summary>
        /// The numeric values index _protocols and are what ProtocolIndex exposes, so reordering
        /// them changes both.
        /// </summary>
        public enum Protocols
        {
            Ethernet = 0,
            RTU = 1,
            BluetoothLE = 2,
            TwinCATADS = 3
        }
    }
}
