/*
 * Builds the explorer's scan arguments from the RTU and Ethernet settings, and saves or restores
 * the user's exclusions as XML. A new instance has both protocols turned on. The two Create
 * methods turn the settings into NetworkExplorerArguments: each COM port and network interface
 * that is not excluded is copied in, and the protocol mode is set from the two SelectedProtocol
 * flags. LoadFromXML starts from a new instance and applies the saved exclusions, protocol flags
 * and node range. Saved items are matched against the ports and interfaces present at load time,
 * so entries for hardware that is no longer there are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Xml.Linq;
using FenveZa.CommsServer;

namespace FenveZa.Comms.UI.ConnectionHelpers
{
    public class ConnectionSettings : ICloneable
    {
        #region Constants

        /// <summary>
        /// The element names are shared by SaveToXml and LoadFromXML. Changing one breaks reading
        /// of files written with the old name.
        /// </summary>
        private const string ConnectionSettingsElementName = "ConnectionSettings";
        private const string ExcEthernetSettingsElementName = "ExcludedEthernetSettings";
        private const string ExcRTUSettingsElementName = "ExcludedRTUSettings";
        private const string NodeRangeElementName = "NodeRange";
        private const string ExcludedProtocolElementName = "ExcludedProtocol";
        #endregion Constants

        #region Public properties

        public RtuSettings RtuSettings { get; private set; }

        public EthernetSettings EthernetSettings { get; private set; }
        #endregion Public properties

        #region Constructors

        /// <summary>
        /// Both protocols start selected. LoadFromXML relies on this and only clears a flag when an
        /// ExcludedProtocol entry names that protocol.
        /// </summary>
        public ConnectionSettings()
        {
            RtuSettings = new RtuSettings();
            EthernetSettings = new EthernetSettings();
            RtuSettings.SelectedProtocol = true;
            EthernetSettings.SelectedProtocol = true;
        }
        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// The node range is copied straight across, with no clamping here; only LoadFromXML clamps
        /// it.
        /// </summary>
        public NetworkExplorerArguments CreateNetworkExplorerArguments()
        {
            NetworkExplorerArguments networkExplorerArg = new NetworkExplorerArguments();
            NetworkExplorerRTUArguments nerArg = new NetworkExplorerRTUArguments();
            nerArg.FromRTUNode = Convert.ToInt32(RtuSettings.StartRtuNode);
            nerArg.ToRTUNode = Convert.ToInt32(RtuSettings.EndRtuNode);
            List<COMPort> compListLatest = new List<COMPort>();
            foreach (var port in RtuSettings.RtuPorts)
            {
                // Ports are compared by PortNumber, not by reference, so an excluded entry from a
                // clone still filters the matching port.
                if (RtuSettings.ExcludedRtuPorts.Count(x => x.PortNumber == port.PortNumber) == 0)
                {
                    COMPort comPort = new COMPort();
                    comPort.PortNumber = port.PortNumber;
                    // The text "all" in any letter case leaves BaudRate null. Any other text picks
                    // the first declared T_BAUD_RATE member whose name contains it, as a
                    // substring. If no member matches, First throws InvalidOperationException.
                    if (!port.BaudRate.Equals("all", StringComparison.InvariantCultureIgnoreCase))
                    {
                        comPort.BaudRate = Enum.GetValues(typeof(BaudRate.T_BAUD_RATE)).Cast<BaudRate.T_BAUD_RATE>().First(br => br.ToString().Contains(port.BaudRate));
                    }
                    else
                    {
                        comPort.BaudRate = null;
                    }
                    compListLatest.Add(comPort);
                }
            }
            nerArg.ComPorts = compListLatest;

            NetworkExplorerEthernetArguments neeArg = new NetworkExplorerEthernetArguments();
            List<NetworkInterface> networkInterfaces = new List<NetworkInterface>();
            // AllNetworkInterfaces queries the operating system on every read and lists only
            // interfaces that are Up. Exclusions are matched by Id.
            foreach (var ethSetting in EthernetSettings.AllNetworkInterfaces)
            {
                if (EthernetSettings.ExcludedNetworkInterfaces.Count(x => x.Id == ethSetting.Id) == 0)
                {
                    networkInterfaces.Add(ethSetting);
                }
            }
            neeArg.NetworkInterfaces = networkInterfaces;

            networkExplorerArg.EthernetArguments = neeArg;
            networkExplorerArg.RTUArguments = nerArg;
            // If both flags are set the mode is RTU_ETHERNET; if one is set, that one is used. In
            // the else branch at most one flag can be true, so the two ifs never overwrite each
            // other. If neither is set, OnProtocol keeps whatever value NetworkExplorerArguments
            // starts with.
            if (EthernetSettings.SelectedProtocol && RtuSettings.SelectedProtocol)
            {
                networkExplorerArg.OnProtocol = NetworkExplorerArguments.T_EXPLORE.RTU_ETHERNET;
            }
            else
            {
                if (EthernetSettings.SelectedProtocol)
                {
                    networkExplorerArg.OnProtocol = NetworkExplorerArguments.T_EXPLORE.ETHERNET;
                }
                if (RtuSettings.SelectedProtocol)
                {
                    networkExplorerArg.OnProtocol = NetworkExplorerArguments.T_EXPLORE.RTU;
                }
            }
            return networkExplorerArg;
        }

        /// <summary>
        /// The RTU part and the protocol choice match CreateNetworkExplorerArguments. The Ethernet
        /// list holds only the interface whose Id equals the given one, and
        /// ExcludedNetworkInterfaces is ignored. If that interface is not Up, the list comes back
        /// empty.
        /// </summary>
        public NetworkExplorerArguments CreateNetworkExplorerArgumentsByInterface(NetworkInterface selectedNetworkInterface)
        {
            NetworkExplorerArguments networkExplorerArg = new NetworkExplorerArguments();
            NetworkExplorerRTUArguments nerArg = new NetworkExplorerRTUArguments();
            nerArg.FromRTUNode = Convert.ToInt32(RtuSettings.StartRtuNode);
            nerArg.ToRTUNode = Convert.ToInt32(RtuSettings.EndRtuNode);
            List<COMPort> compListLatest = new List<COMPort>();
            foreach (var port in RtuSettings.RtuPorts)
            {
                if (RtuSettings.ExcludedRtuPorts.Count(x => x.PortNumber == port.PortNumber) == 0)
                {
                    COMPort comPort = new COMPort();
                    comPort.PortNumber = port.PortNumber;
                    if (!port.BaudRate.Equals("all", StringComparison.InvariantCultureIgnoreCase))
                    {
                        comPort.BaudRate = Enum.GetValues(typeof(BaudRate.T_BAUD_RATE)).Cast<BaudRate.T_BAUD_RATE>().First(br => br.ToString().Contains(port.BaudRate));
                    }
                    else
                    {
                        comPort.BaudRate = null;
                    }
                    compListLatest.Add(comPort);
                }
            }
            nerArg.ComPorts = compListLatest;

            NetworkExplorerEthernetArguments neeArg = new NetworkExplorerEthernetArguments();
            List<NetworkInterface> networkInterfaces = new List<NetworkInterface>();
            foreach (var ethSetting in EthernetSettings.AllNetworkInterfaces)
            {
                if (ethSetting.Id == selectedNetworkInterface.Id)
                {
                    networkInterfaces.Add(ethSetting);
                }
            }
            neeArg.NetworkInterfaces = networkInterfaces;

            networkExplorerArg.EthernetArguments = neeArg;
            networkExplorerArg.RTUArguments = nerArg;
            if (EthernetSettings.SelectedProtocol && RtuSettings.SelectedProtocol)
            {
                networkExplorerArg.OnProtocol = NetworkExplorerArguments.T_EXPLORE.RTU_ETHERNET;
            }
            else
            {
                if (EthernetSettings.SelectedProtocol)
                {
                    networkExplorerArg.OnProtocol = NetworkExplorerArguments.T_EXPLORE.ETHERNET;
                }
                if (RtuSettings.SelectedProtocol)
                {
                    networkExplorerArg.OnProtocol = NetworkExplorerArguments.T_EXPLORE.RTU;
                }
            }
            return networkExplorerArg;
        }

        /// <summary>
        /// MemberwiseClone alone would leave the copy sharing both settings objects. Replacing them
        /// with their own Clone results lets edits to the copy's settings stay separate.
        /// </summary>
        public object Clone()
        {
            var item = (ConnectionSettings)MemberwiseClone();
            item.RtuSettings = (RtuSettings)RtuSettings.Clone();
            item.EthernetSettings = (EthernetSettings)EthernetSettings.Clone();
            return item;
        }

        /// <summary>
        /// A null element throws ArgumentNullException. Missing child elements just leave the
        /// constructor defaults in place.
        /// </summary>
        internal static ConnectionSettings LoadFromXML(XElement connectionNode)
        {
            if (connectionNode == null)
            {
                throw new ArgumentNullException("connectionNode");
            }

            ConnectionSettings connectionSettings = new ConnectionSettings();

            foreach (var excEthernet in connectionNode.Elements(ExcEthernetSettingsElementName))
            {
                foreach (var idElement in excEthernet.Elements("Id"))
                {
                    // Only interfaces that are currently Up can be restored, and an Id listed
                    // twice is added once. The added object is the live NetworkInterface, not the
                    // saved text.
                    if (connectionSettings.EthernetSettings.AllNetworkInterfaces.Any(i => i.Id == idElement.Value))
                    {
                        if (!connectionSettings.EthernetSettings.ExcludedNetworkInterfaces.Any(i => i.Id == idElement.Value))
                        {
                            connectionSettings.EthernetSettings.ExcludedNetworkInterfaces.Add(connectionSettings.EthernetSettings.AllNetworkInterfaces.FirstOrDefault(i => i.Id == idElement.Value));
                        }
                    }
                }
            }
            foreach (var excRTU in connectionNode.Elements(ExcRTUSettingsElementName))
            {
                // SaveToXml writes PortNumber and BaudRate as alternating siblings. Zip pairs them
                // by position, so the nth PortNumber goes with the nth BaudRate, and any unpaired
                // trailing element is ignored.
                foreach (var pair in excRTU.Elements("PortNumber").Zip(excRTU.Elements("BaudRate"), (p, b) => new { PortNumber = p, BaudRate = b }))
                {
                    // A port is found by comparing the text of its number, so "3" matches port 3.
                    // Saved ports that are not in RtuPorts now are skipped.
                    var port = connectionSettings.RtuSettings.RtuPorts.FirstOrDefault(x => x.PortNumber.ToString() == pair.PortNumber.Value);
                    if (port != null)
                    {
                        // The saved baud rate is written onto the port object taken from RtuPorts,
                        // so the excluded entry and the listed port are the same object. Listing
                        // the same port twice adds it twice.
                        if (port.BaudRate != pair.BaudRate.Value)
                        {
                            port.BaudRate = pair.BaudRate.Value;
                        }
                        connectionSettings.RtuSettings.ExcludedRtuPorts.Add(port);
                    }
                }
            }

            foreach (var excProtocols in connectionNode.Elements(ExcludedProtocolElementName))
            {
                foreach (var protocol in excProtocols.Elements("Protocol"))
                {
                    // The match is exact and case-sensitive. Only "Ethernet" and "Rtu" clear a
                    // flag; any other value is ignored.
                    if (protocol.Value == "Ethernet")
                    {
                        connectionSettings.EthernetSettings.SelectedProtocol = false;
                    }
                    if (protocol.Value == "Rtu")
                    {
                        connectionSettings.RtuSettings.SelectedProtocol = false;
                    }
                }
            }
            // Only the first NodeRange element is read. Convert.ToInt32 throws FormatException on
            // non-numeric text.
            var nodeRangeElement = connectionNode.Element(NodeRangeElementName);
            if (nodeRangeElement != null)
            {
                foreach (var node in nodeRangeElement.Elements())
                {
                    if (node.Name == "StartNode")
                    {
                        connectionSettings.RtuSettings.StartRtuNode = Convert.ToInt32(node.Value);
                    }
                    if (node.Name == "EndNode")
                    {
                        connectionSettings.RtuSettings.EndRtuNode = Convert.ToInt32(node.Value);
                    }
                }
                // Clamping runs only when NodeRange exists. Start outside 1–247 becomes 1, End
                // above 247 becomes 247, and End below Start is raised to Start. For example,
                // Start 0 and End 300 become 1 and 247; Start 200 and End 50 become 200 and 200.
                if (connectionSettings.RtuSettings.StartRtuNode < 1 || connectionSettings.RtuSettings.StartRtuNode > 247)
                {
                    connectionSettings.RtuSettings.StartRtuNode = 1;
                }
                if (connectionSettings.RtuSettings.EndRtuNode > 247)
                {
                    connectionSettings.RtuSettings.EndRtuNode = 247;
                }
                if (connectionSettings.RtuSettings.EndRtuNode < connectionSettings.RtuSettings.StartRtuNode)
                {
                    connectionSettings.RtuSettings.EndRtuNode = connectionSettings.RtuSettings.StartRtuNode;
                }
            }
            return connectionSettings;
        }

        /// <summary>
        /// All four child elements are written even when empty, and LoadFromXML treats an empty one
        /// as "nothing excluded".
        /// </summary>
        public XElement SaveToXml()
        {
            XElement connectionSettingsElement = new XElement(ConnectionSettingsElementName);

            #region Excluiding ethernet interface
            var ethernetSettingsElement = new XElement(ExcEthernetSettingsElementName);
            foreach (var eth in this.EthernetSettings.ExcludedNetworkInterfaces)
            {
                ethernetSettingsElement.Add(new XElement("Id", eth.Id));
            }
            connectionSettingsElement.Add(ethernetSettingsElement);
            #endregion

            #region Excluding RTU port
            var rtuElement = new XElement(ExcRTUSettingsElementName);

            // Each excluded port adds a PortNumber element and then a BaudRate element.
            // LoadFromXML relies on this pairing order.
            foreach (var support in RtuSettings.ExcludedRtuPorts)
            {
                rtuElement.Add(new XElement("PortNumber", support.PortNumber));
                rtuElement.Add(new XElement("BaudRate", support.BaudRate));
            }
            connectionSettingsElement.Add(rtuElement);
            #endregion

            #region Store excluded protocols
            var excProtocolsElement = new XElement(ExcludedProtocolElementName);
            if (!EthernetSettings.SelectedProtocol)
            {
                excProtocolsElement.Add(new XElement("Protocol", "Ethernet"));
            }

            if (!RtuSettings.SelectedProtocol)
            {
                excProtocolsElement.Add(new XElement("Protocol", "Rtu"));
            }
            connectionSettingsElement.Add(excProtocolsElement);
            #endregion

            #region Store nodes range
            var nodeRangeElement = new XElement(NodeRangeElementName);
            nodeRangeElement.Add(new XElement("StartNode", RtuSettings.StartRtuNode));
            nodeRangeElement.Add(new XElement("EndNode", RtuSettings.EndRtuNode));
            connectionSettingsElement.Add(nodeRangeElement);
            #endregion
            return connectionSettingsElement;
        }
        #endregion Public Methods
    }
}
