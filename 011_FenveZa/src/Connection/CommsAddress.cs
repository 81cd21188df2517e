using System;
using System.Globalization;
using System.Linq;
using System.Net;
using FenveZa.Utils.AddressFormat;

namespace FenveZa.Connection
{
    /// <summary>
    /// The address of a device on a serial (RTU), CTNet, Ethernet, Bluetooth LE or TwinCAT ADS
    /// link, with the option slot it refers to (0 for the drive itself; a negative slot
    /// stands for none and, like 0, is left out of the text).
    /// The text forms, read by Parse and written by ToString, are:
    /// RTU and CTNet "node[.slot]" (a COM port of 0 makes the address CTNet), Ethernet
    /// "(a.b.c.d[:port])[.slot]", Bluetooth "XX:XX:XX:XX:XX:XX[.slot]" and TwinCAT ADS
    /// "a.b.c.d.e.f:port[.slot]".
    /// </summary>
    public partial class CommsAddress : IEquatable<CommsAddress>
    {
        /// <summary>
        /// The TCP port used when an Ethernet address gives none.
        /// </summary>
        public const int DefaultTcpPort = 6160;

        /// <summary>
        /// Serial node addresses run 0 to 247 (Modbus RTU).
        /// </summary>
        private const int MaxNodeAddress = 247;

        private readonly string _primary;
        private readonly int _port;

        #region Constructors

        /// <summary>
        /// Parses the text forms listed on the class.
        /// </summary>
        /// <exception cref="FormatException">The text is not a comms address.</exception>
        public CommsAddress(string address) : this(Parse(address))
        {
        }

        /// <summary>
        /// A Bluetooth MAC or TwinCAT ADS address ("net id[:port]") given without a slot.
        /// </summary>
        public CommsAddress(string address, Protocol protocol) : this(address, 0, protocol)
        {
        }

        public CommsAddress(string address, int slot, Protocol protocol)
        {
            Slot = slot;
            Protocol = protocol;
            switch (protocol)
            {
                case Protocol.BluetoothLE:
                    _primary = MacAddressFormat.ULongToMacAddress(MacAddressFormat.MacAddressToULong(address));
                    break;
                case Protocol.TwinCATADS:
                    {
                        string[] parts = address.Split(':');
                        _primary = parts[0];
                        _port = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 0;
                        break;
                    }
                case Protocol.Ethernet:
                    {
                        string[] parts = address.Trim('(', ')').Split(':');
                        _primary = System.Net.IPAddress.Parse(parts[0]).ToString();
                        _port = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : DefaultTcpPort;
                        break;
                    }
                default:
                    _primary = int.Parse(address, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                    _port = protocol == Protocol.RTU ? 1 : 0;
                    break;
            }
        }

        /// <summary>
        /// An IP address with a TCP port, or a serial node with a COM port (0 for CTNet). An IP address
        /// given a port of 1 or less (a drive file's port, 1 unless written, and 0 for "none") gets the default TCP port.
        /// </summary>
        public CommsAddress(string address, int slot, int port)
        {
            Slot = slot;
            if (IsIPv4(address))
            {
                Protocol = Protocol.Ethernet;
                _primary = System.Net.IPAddress.Parse(address).ToString();
                _port = port > 1 ? port : DefaultTcpPort;
            }
            else
            {
                Protocol = port > 0 ? Protocol.RTU : Protocol.CTNet;
                _primary = int.Parse(address, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                _port = port;
            }
        }

        public CommsAddress(IPAddress address, int slot, int port = DefaultTcpPort) : this(address.ToString(), slot, port)
        {
        }

        /// <summary>
        /// A serial node on COM port comPort; comPort 0 gives a CTNet node.
        /// </summary>
        public CommsAddress(int address, int slot = 0, int comPort = 1) : this(address.ToString(CultureInfo.InvariantCulture), slot, comPort)
        {
        }

        public CommsAddress(CommsAddress other) : this(other, other.Slot)
        {
        }

        /// <summary>
        /// The same device address with another slot.
        /// </summary>
        public CommsAddress(CommsAddress other, int slot)
        {
            Protocol = other.Protocol;
            _primary = other._primary;
            _port = other._port;
            Slot = slot;
        }

        #endregion

        #region Factory methods

        public static CommsAddress CreateRTUAddress(int address, int slot = 0, int comPort = 1)
        {
            return new CommsAddress(address, slot, comPort == 0 ? 1 : comPort);
        }

        /// <summary>
        /// Takes "a.b.c.d", "a.b.c.d:port" or the full text form "(a.b.c.d).slot".
        /// </summary>
        public static CommsAddress CreateIPAddress(string address, int slot = 0, int port = DefaultTcpPort)
        {
            if (address.StartsWith("(", StringComparison.Ordinal))
            {
                return Parse(address);
            }
            string[] parts = address.Split(':');
            return new CommsAddress(parts[0], slot, parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : port);
        }

        public static CommsAddress CreateIPAddressWithOption(string address, int slot = 0)
        {
            return CreateIPAddress(address, slot);
        }

        public static CommsAddress CreateBluetoothAddress(string address, int slot = 0)
        {
            return new CommsAddress(address, slot, Protocol.BluetoothLE);
        }

        public static CommsAddress CreateTwinCATADSAddress(string netId, int port, int slot = 0)
        {
            return new CommsAddress(netId + ":" + port.ToString(CultureInfo.InvariantCulture), slot, Protocol.TwinCATADS);
        }

        #endregion

        #region Properties

        public Protocol Protocol { get; }

        /// <summary>
        /// The option slot the address refers to; 0 for the drive itself.
        /// </summary>
        public int Slot { get; }

        public bool IsSlotAddress => Slot > 0;

        public int OptionAddressAsInteger => Slot;

        /// <summary>
        /// The node number, IP address, MAC address or ADS net id, without slot or port.
        /// </summary>
        public string PrimaryAddress => _primary;

        /// <summary>
        /// The primary address, as parameter files store it beside the port.
        /// </summary>
        public string Address => _primary;

        /// <summary>
        /// The node number of a serial or CTNet address; -1 for other addresses.
        /// </summary>
        public int PrimaryAddressAsInteger => IsSerial ? int.Parse(_primary, CultureInfo.InvariantCulture) : -1;

        /// <summary>
        /// The COM port of a serial address (0 for CTNet and for an address that is not serial).
        /// </summary>
        public int ComPort => IsSerial ? _port : 0;

        public int TcpPort => IsIPAddress ? _port : 0;

        public int ADSPort => IsTwinCATADSAddress ? _port : 0;

        public string IPAddress => IsIPAddress ? _primary : string.Empty;

        public string IPAddressAndPort => IsIPAddress ? _primary + ":" + _port.ToString(CultureInfo.InvariantCulture) : string.Empty;

        /// <summary>
        /// The MAC of a Bluetooth address; for an Ethernet address the adapter MAC a network scan
        /// found (set by the comms server), empty when not known.
        /// </summary>
        public string MACAddress
        {
            get => IsBluetoothAddress ? _primary : _ethernetMac ?? string.Empty;
            set => _ethernetMac = value;
        }

        public bool IsIPAddress => Protocol == Protocol.Ethernet;

        /// <summary>
        /// Ethernet and TwinCAT ADS addresses both travel over IP.
        /// </summary>
        public bool IsIPBased => IsIPAddress || IsTwinCATADSAddress;

        public bool IsRTUAddress => Protocol == Protocol.RTU;

        public bool IsBluetoothAddress => Protocol == Protocol.BluetoothLE;

        public bool IsTwinCATADSAddress => Protocol == Protocol.TwinCATADS;

        private bool IsSerial => Protocol == Protocol.RTU || Protocol == Protocol.CTNet;

        /// <summary>
        /// False for a node number out of range, the IP address 0.0.0.0 or the MAC address 0.
        /// </summary>
        public bool IsValid
        {
            get
            {
                switch (Protocol)
                {
                    case Protocol.RTU:
                    case Protocol.CTNet:
                        return PrimaryAddressAsInteger >= 0 && PrimaryAddressAsInteger <= MaxNodeAddress;
                    case Protocol.Ethernet:
                        return _primary != System.Net.IPAddress.Any.ToString();
                    case Protocol.BluetoothLE:
                        return MacAddressFormat.MacAddressToULong(_primary) != 0;
                    case Protocol.TwinCATADS:
                        return _primary.Split('.').Length == 6;
                    default:
                        return false;
                }
            }
        }

        public string DisplayString => ToString();

        public string DisplayStringNoSlot => Format(false);

        #endregion

        #region Parsing

        public static CommsAddress Parse(string address)
        {
            if (!TryParse(address, out var result))
            {
                throw new FormatException("Not a comms address: " + address);
            }
            return result;
        }

        public static bool TryParse(string address, out CommsAddress result)
        {
            return TryParse(address, 1, out result);
        }

        /// <summary>
        /// As TryParse, with the COM port a serial node address is given.
        /// </summary>
        public static bool TryParse(string address, int comPort, out CommsAddress result)
        {
            result = null;
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }
            string text = address.Trim();
            try
            {
                if (text.StartsWith("(", StringComparison.Ordinal))
                {
                    // Ethernet: (a.b.c.d[:port])[.slot]
                    int close = text.IndexOf(')');
                    if (close < 0 || !TrySlot(text.Substring(close + 1), out int slot))
                    {
                        return false;
                    }
                    string[] ipAndPort = text.Substring(1, close - 1).Split(':');
                    int port = DefaultTcpPort;
                    if (!IsIPv4(ipAndPort[0]) || (ipAndPort.Length > 1 && !int.TryParse(ipAndPort[1], NumberStyles.None, CultureInfo.InvariantCulture, out port)))
                    {
                        return false;
                    }
                    result = new CommsAddress(ipAndPort[0], slot, port);
                    return true;
                }
                string[] colonParts = text.Split(':');
                if (colonParts.Length == 6)
                {
                    // Bluetooth: XX:XX:XX:XX:XX:XX[.slot]
                    string[] lastAndSlot = colonParts[5].Split(new[] { '.' }, 2);
                    if (!TrySlot(lastAndSlot.Length > 1 ? "." + lastAndSlot[1] : string.Empty, out int slot)
                        || !colonParts.Take(5).Concat(new[] { lastAndSlot[0] }).All(IsHexByte))
                    {
                        return false;
                    }
                    result = new CommsAddress(string.Join(":", colonParts.Take(5).Concat(new[] { lastAndSlot[0] })), slot, Protocol.BluetoothLE);
                    return true;
                }
                if (colonParts.Length == 2)
                {
                    // TwinCAT ADS: a.b.c.d.e.f:port[.slot]
                    string[] netId = colonParts[0].Split('.');
                    string[] portAndSlot = colonParts[1].Split(new[] { '.' }, 2);
                    if (netId.Length != 6 || !netId.All(p => byte.TryParse(p, NumberStyles.None, CultureInfo.InvariantCulture, out _))
                        || !int.TryParse(portAndSlot[0], NumberStyles.None, CultureInfo.InvariantCulture, out int port)
                        || !TrySlot(portAndSlot.Length > 1 ? "." + portAndSlot[1] : string.Empty, out int slot))
                    {
                        return false;
                    }
                    result = CreateTwinCATADSAddress(colonParts[0], port, slot);
                    return true;
                }
                if (colonParts.Length == 1)
                {
                    // Serial node: node[.slot]
                    string[] nodeAndSlot = text.Split(new[] { '.' }, 2);
                    if (!int.TryParse(nodeAndSlot[0], NumberStyles.None, CultureInfo.InvariantCulture, out int node)
                        || node > MaxNodeAddress
                        || !TrySlot(nodeAndSlot.Length > 1 ? "." + nodeAndSlot[1] : string.Empty, out int slot))
                    {
                        return false;
                    }
                    result = new CommsAddress(node, slot, comPort);
                    return true;
                }
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Orders address texts by protocol, then node, IP address (by its numbers) or MAC, then
        /// slot. Texts that are not addresses sort after addresses, by ordinal text.
        /// </summary>
        public static int Compare(string a, string b)
        {
            bool aOk = TryParse(a, out var x);
            bool bOk = TryParse(b, out var y);
            if (!aOk || !bOk)
            {
                return aOk ? -1 : bOk ? 1 : string.CompareOrdinal(a, b);
            }
            int result = x.Protocol.CompareTo(y.Protocol);
            if (result == 0)
            {
                result = x.SortKey().CompareTo(y.SortKey());
            }
            if (result == 0)
            {
                result = string.CompareOrdinal(x._primary, y._primary);
            }
            return result != 0 ? result : x.Slot.CompareTo(y.Slot);
        }

        private ulong SortKey()
        {
            switch (Protocol)
            {
                case Protocol.Ethernet:
                    return System.Net.IPAddress.Parse(_primary).GetAddressBytes().Aggregate(0UL, (acc, part) => (acc << 8) | part);
                case Protocol.BluetoothLE:
                    return MacAddressFormat.MacAddressToULong(_primary);
                case Protocol.RTU:
                case Protocol.CTNet:
                    return (ulong)PrimaryAddressAsInteger;
                default:
                    return 0;
            }
        }

        private static bool TrySlot(string text, out int slot)
        {
            slot = 0;
            if (text.Length == 0)
            {
                return true;
            }
            return text[0] == '.' && int.TryParse(text.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out slot);
        }

        private static bool IsIPv4(string text)
        {
            string[] parts = text.Split('.');
            return parts.Length == 4 && parts.All(p => byte.TryParse(p, NumberStyles.None, CultureInfo.InvariantCulture, out _));
        }

        private static bool IsHexByte(string text)
        {
            return text.Length == 2 && byte.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out _);
        }

        #endregion

        #region Formatting and equality

        private string Format(bool withSlot)
        {
            string text;
            switch (Protocol)
            {
                case Protocol.Ethernet:
                    text = "(" + (_port == DefaultTcpPort ? _primary : IPAddressAndPort) + ")";
                    break;
                case Protocol.TwinCATADS:
                    text = _primary + ":" + _port.ToString(CultureInfo.InvariantCulture);
                    break;
                default:
                    text = _primary;
                    break;
            }
            return withSlot && Slot > 0 ? text + "." + Slot.ToString(CultureInfo.InvariantCulture) : text;
        }

        public override string ToString() => Format(true);

        public static explicit operator string(CommsAddress address) => address?.ToString();

        public bool Equals(CommsAddress other)
        {
            return !ReferenceEquals(other, null)
                && other.Protocol == Protocol
                && string.Equals(other._primary, _primary, StringComparison.OrdinalIgnoreCase)
                && other._port == _port
                && other.Slot == Slot;
        }

        public override bool Equals(object obj) => Equals(obj as CommsAddress);

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(_primary) ^ (Slot << 16) ^ (int)Protocol;

        public static bool operator ==(CommsAddress a, CommsAddress b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);

        public static bool operator !=(CommsAddress a, CommsAddress b) => !(a == b);

        #endregion
    }
}
