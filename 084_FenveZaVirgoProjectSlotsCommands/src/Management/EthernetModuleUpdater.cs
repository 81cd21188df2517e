using System.ComponentModel.Composition;
using System.Net;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Connection;
using FenveZa.Setup.Utilities;
using FenveZa.Virgo.ProjectActivity.Slots.Management;
using NLog;

namespace FenveZa.Virgo.Project.Slots.Management
{
    /// <summary>
    /// Writes a drive's IP settings into the configuration menu of its Ethernet module. Slot 0 stands for the
    /// drive's own (internal) Ethernet interface, any other number for the module in that slot.
    /// </summary>
    [Export(typeof(IEthernetModuleUpdater))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EthernetModuleUpdater : IEthernetModuleUpdater
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        // The Ethernet module's configuration menu and its parameters, as the Ethernet dialog and context of the
        // project drives (FenveZa.Virgo.Project.Drives) read them.
        private const int EthernetConfigMenu = 2;
        private const string DhcpEnableParameter = "DhcpEnable";
        private const string IpAddressParameter = "IpAddress";
        private const string SubnetMaskParameter = "SubnetMask";
        private const string DefaultGatewayParameter = "DefaultGateway";

        [Import]
        private ISlotInspector _slotInspector = null;

        /// <summary>
        /// Writes the IP address of the drive's connection settings into the module the address points at.
        /// </summary>
        public void UpdateModuleIPAddress(IDevice drive)
        {
            var address = (drive as IConnectionSettingsProvider)?.Settings?.Address;
            if (address == null || !address.IsIPAddress)
            {
                return;
            }

            var ethernetMenu = GetEthernetMenu(drive, address.Slot);
            if (ethernetMenu != null)
            {
                SetAddress(ethernetMenu, IpAddressParameter, address.NetIPAddress);
            }
        }

        public void UpdateIPParameters(IDevice drive, bool dhcpEnabled, IPAddress address, IPAddress netmask, IPAddress gatewayAddress, int slotNumber = 0)
        {
            var ethernetMenu = GetEthernetMenu(drive, slotNumber);
            if (ethernetMenu == null)
            {
                Logger.Warn("No Ethernet module in slot {0} of drive {1} to take the IP settings.", slotNumber, drive?.Classifier);
                return;
            }

            var dhcpEnableParameter = ethernetMenu.Parameter(DhcpEnableParameter);
            if (dhcpEnableParameter != null)
            {
                dhcpEnableParameter.Value = dhcpEnabled;
            }

            SetAddress(ethernetMenu, IpAddressParameter, address);
            SetAddress(ethernetMenu, SubnetMaskParameter, netmask);
            SetAddress(ethernetMenu, DefaultGatewayParameter, gatewayAddress);
        }

        private IMenu GetEthernetMenu(IDevice drive, int slotNumber)
        {
            var slot = slotNumber == 0 ? _slotInspector.GetInternalEthernetSlot(drive) : drive?.Slot(slotNumber);
            return slot?.Device?.Menu(EthernetConfigMenu);
        }

        /// <summary>
        /// An address not given (null) leaves its parameter as it is, as does a module without the parameter.
        /// </summary>
        private static void SetAddress(IMenu ethernetMenu, string parameterName, IPAddress address)
        {
            var parameter = ethernetMenu.Parameter(parameterName);
            if (parameter != null && address != null)
            {
                parameter.Value = IpAddressHelper.ConvertFromIpAddressToInteger(address);
            }
        }
    }
}
