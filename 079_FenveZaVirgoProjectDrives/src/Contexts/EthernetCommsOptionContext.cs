/*
 * Wraps the device in one Ethernet slot. It reads the MAC address, DHCP flag, IP address, subnet
 * mask and gateway from the device's menu 2 once, at construction, and writes new values back
 * through SetDeviceCommsParameters. Settings missing from the menu fall back to IpAddressHelper
 * defaults, and the default IP address depends on the slot number. Contexts compare, hash and
 * print by a display name built from the device name and the slot label.
 */
using System;
using System.Collections.Generic;
using System.Net;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Setup.Utilities;
using FenveZa.Slots;
using FenveZa.Virgo.Project.Drives.Strings;


namespace FenveZa.Virgo.Project.Drives.Contexts
{
    public class EthernetCommsOptionContext : IEquatable<EthernetCommsOptionContext>
    {
        /// <summary>
        /// Parameter names looked up in the configuration menu; the reads and the writes both
        /// tolerate any of them being absent.
        /// </summary>
        private const string EthernetMacAddressParameter = "MacAddress";
        private const string DhcpEnableParameter = "DhcpEnable";
        private const string IpAddressParameter = "IpAddress";
        private const string SubnetMaskParameter = "SubnetMask";
        private const string DefaultGatewayParameter = "DefaultGateway";

        private IMenu _ethernetConfigMenu;
        private ISlot _ethernetSlot;
        private string _slotName;

        /// <summary>
        /// Filled from the menu at construction; assigning these properties later does not touch
        /// the device, only SetDeviceCommsParameters writes to it.
        /// </summary>
        public IPAddress IPAddress { get; set; }

        public IPAddress NetMask { get; set; }

        public IPAddress GatewayAddress { get; set; }

        public bool DHCPEnabled { get; set; }

        /// <summary>
        /// Zero when the MAC address parameter is absent.
        /// </summary>
        public ulong MACAddress { get; }

        public IDevice Option
        {
            get { return _ethernetSlot.Device; }
        }

        public string Name
        {
            // Device classifier name followed by the slot label in parentheses; this string is the
            // sole identity used by Equals and GetHashCode.
            get { return Option.Classifier.DeviceName + " (" + _slotName + ")"; }
        }

        public bool IsOnboard
        {
            get
            {
                return _ethernetSlot.SlotType == SlotType.Onboard;
            }
        }

        public int CommsSlotNo
        {
            get 
            {
                // Onboard slots report 0 whatever the device's own slot number is.
                return IsOnboard ? 0 : Option.SlotNumber;
            }
        }

        public EthernetCommsOptionContext(ISlot slot)
        {
            _ethernetSlot = slot;
            // Menu 2 is the source of every setting read below and the target of every write in
            // SetDeviceCommsParameters.
            _ethernetConfigMenu = Option.Menu(2);

            _slotName = (IsOnboard) ? Virgo.Project.Drives.Strings.SR.OnboardSlot :
                                    String.Format("{0} {1}", Virgo.Project.Drives.Strings.SR.StdSlot, Option.SlotNumber);

            MACAddress = _ethernetConfigMenu.Parameter(EthernetMacAddressParameter)?.Value.AsULong ?? 0;
            // Comparing with true turns a missing parameter (null) into false.
            DHCPEnabled = 
                _ethernetConfigMenu.Parameter(DhcpEnableParameter)?.Value.AsBool == true;

            // The fallback address is derived from Option.SlotNumber, not CommsSlotNo, so onboard
            // slots also use the device's slot number here.
            IPAddress = IpAddressHelper.TryGetIpAddressFromParameter(_ethernetConfigMenu, IpAddressParameter)
               ?? IpAddressHelper.CreateDefaultIpCommsAddress(Option.SlotNumber).NetIPAddress;

            NetMask = IpAddressHelper.TryGetIpAddressFromParameter(_ethernetConfigMenu, SubnetMaskParameter)
               ?? IpAddressHelper.DefaultNetMask;

            GatewayAddress = IpAddressHelper.TryGetIpAddressFromParameter(_ethernetConfigMenu, DefaultGatewayParameter)
               ?? IpAddressHelper.DefaultGatewayAddress;

        }

        /// <summary>
        /// Write the comms settings associated with this context into the parameter list.
        /// </summary>
        public void SetDeviceCommsParameters(IPAddress ipAddress)
        {
            // Writes only the IP address, and this context's own properties are left unchanged.
            IParameter parameter = _ethernetConfigMenu.Parameter(IpAddressParameter);
            if (parameter != null)
            {
                parameter.Value = IpAddressHelper.ConvertFromIpAddressToInteger(ipAddress);
            }
        }

        public void SetDeviceCommsParameters(IPAddress ipAddress, IPAddress netMask, IPAddress gateway, bool dhcpEnabled)
        {
            // Each setting is written only if its parameter exists in the menu, so absent ones are
            // skipped without error.
            this.SetDeviceCommsParameters(ipAddress);

            IParameter maskParameter = _ethernetConfigMenu.Parameter(SubnetMaskParameter);
            if (maskParameter != null)
            {
                maskParameter.Value = IpAddressHelper.ConvertFromIpAddressToInteger(netMask);
            }

            IParameter gatewayParameter = _ethernetConfigMenu.Parameter(DefaultGatewayParameter);
            if (gatewayParameter != null)
            {
                gatewayParameter.Value = IpAddressHelper.ConvertFromIpAddressToInteger(gateway);
            }

            IParameter dhcpEnableParameter = _ethernetConfigMenu.Parameter(DhcpEnableParameter);
            if (dhcpEnableParameter != null)
            {
                dhcpEnableParameter.Value = dhcpEnabled;
            }
        }
        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as EthernetCommsOptionContext);
        }

        public bool Equals(EthernetCommsOptionContext other)
        {
            // Only Name is compared, so contexts with different IP settings or MAC addresses are
            // still equal if their names match.
            return other != null && Name == other.Name;
        }

        public override int GetHashCode()
        {
            // A constant offset plus the hash of Name, which keeps equal contexts hashing alike.
            return 539060726 + EqualityComparer<string>.Default.GetHashCode(Name);
        }

        public static bool operator ==(EthernetCommsOptionContext left, EthernetCommsOptionContext right)
        {
            // The default comparer treats two nulls as equal and null against non-null as unequal
            // before calling Equals.
            return EqualityComparer<EthernetCommsOptionContext>.Default.Equals(left, right);
        }

        public static bool operator !=(EthernetCommsOptionContext left, EthernetCommsOptionContext right)
        {
            return !(left == right);
        }
    }
}
