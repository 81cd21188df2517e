/*
 * Holds the scope of a device discovery: whether serial (RTU) and Ethernet are scanned, the RTU
 * node address range, and the serial ports and network interfaces to skip. SaveToXml writes these
 * settings to XML and LoadFromXml reads them back, storing the scanned protocols as a list of
 * excluded ones. A process-wide default lives in the static _defaultSettings. Default loads it on
 * first use through LoadDefaults, from the XML file helper or built fresh, and returns a clone, so
 * edits to the result leave the shared default unchanged. SetDefaults either replaces the default
 * or merges in only the enabled protocols, and can also persist it.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using FenveZa.CommsServer;
using System.Xml.Linq;
using System.Linq;
using FenveZa.Core;
namespace FenveZa.Services.Discovery
{
    public sealed class DiscoverySettings
    {
        public bool ScanRTU { get; set; }
        public bool ScanEthernet { get; set; }

        /// <summary>
        /// These are the bounds that the StartRtuNode and EndRtuNode setters enforce; because they
        /// are static fields and not constants, changing one affects every instance.
        /// </summary>
        public static int MinRtuNode = 1;
        public static int MaxRtuNode = 247;

        /// <summary>
        /// Asks the OS again on each get and keeps only interfaces that are Up, so an interface
        /// that is down can be neither listed nor restored from XML.
        /// </summary>
        public List<NetworkInterface> AllNetworkInterfaces
        {
            get
            {
                return NetworkInterface.GetAllNetworkInterfaces().Where(x =>
                    x.OperationalStatus == OperationalStatus.Up).ToList();
            }
        }
        public List<ComPortInformation> AllSerialPorts
        {
            get
            {
                return ComPortHelper.GetPorts();
            }
        }

        private int _startRtuNode;
        /// <summary>
        /// A value outside MinRtuNode..MaxRtuNode is ignored without error; a valid start above the
        /// current end raises the end to match, so start &lt;= end always holds (start 1, end 5,
        /// set start 10 gives 10..10).
        /// </summary>
        public int StartRtuNode
        {
            get { return _startRtuNode; }
            set
            {
                if (value >= MinRtuNode && value <= MaxRtuNode)
                {
                    _startRtuNode = value;

                    if (_endRtuNode < _startRtuNode)
                    {
                        _endRtuNode = _startRtuNode;
                    }
                }
            }
        }


        private int _endRtuNode;

        /// <summary>
        /// The mirror of StartRtuNode: a valid end below the current start lowers the start (start
        /// 3, end 5, set end 2 gives 2..2), and values such as 0 or 248 are ignored.
        /// </summary>
        public int EndRtuNode
        {
            get { return _endRtuNode; }
            set
            {
                if (value >= MinRtuNode && value <= MaxRtuNode)
                {
                    _endRtuNode = value;

                    if (_startRtuNode > _endRtuNode)
                    {
                        _startRtuNode = _endRtuNode;
                    }
                }
            }
        }

        /// <summary>
        /// Holds port numbers, which LoadFromXml matches against ComPortInformation.PortNumber.
        /// </summary>
        public List<int> ExcludedSerialPorts { get; set; }

        public List<NetworkInterface> ExcludedNetworkInterfaces { get; set; }

        public XElement SaveToXml()
        {
            return SaveToXml(this);
        }

        /// <summary>
        /// Writes the backing fields directly, giving nodes 1..5, both protocols on and empty
        /// exclusion lists; LoadDefaults adds the default Ethernet exclusions afterwards.
        /// </summary>
        public DiscoverySettings()
        {
            _startRtuNode = 1;
            _endRtuNode = 5;

            ScanRTU = true;
            ScanEthernet = true;

            ExcludedSerialPorts = new List<int>();
            ExcludedNetworkInterfaces = new List<NetworkInterface>();
        }

        /// <summary>
        /// Copies through the setters, start before end; since the source already keeps start &lt;=
        /// end, any range comes through intact (10..20: start=10 pushes end to 10, then end=20).
        /// The lists are new, but the NetworkInterface objects in them are shared with the source,
        /// and a null source list leaves the clone's list empty.
        /// </summary>
        public DiscoverySettings Clone()
        {
            DiscoverySettings newSettings = new DiscoverySettings();
            newSettings.StartRtuNode = this.StartRtuNode;
            newSettings.EndRtuNode = this.EndRtuNode;
            newSettings.ScanEthernet = this.ScanEthernet;
            newSettings.ScanRTU = this.ScanRTU;

            if (this.ExcludedNetworkInterfaces != null)
            {
                newSettings.ExcludedNetworkInterfaces.AddRange(this.ExcludedNetworkInterfaces);
            }

            if (this.ExcludedSerialPorts != null)
            {
                newSettings.ExcludedSerialPorts.AddRange(this.ExcludedSerialPorts);
            }

            return newSettings;
        }

        /// <summary>
        /// Looks only at interfaces that are currently Up, and excludes loopback plus any interface
        /// whose MAC, as a hex string, starts with one of the two prefixes.
        /// </summary>
        private void InitialiseDefaultEthernetExclusionList()
        {
            ExcludedNetworkInterfaces.Clear();

            foreach (var iface in AllNetworkInterfaces)
            {
                if (iface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    ExcludedNetworkInterfaces.Add(iface);
                }
                else if (iface.GetPhysicalAddress().ToString().StartsWith("005056") || iface.GetPhysicalAddress().ToString().StartsWith("080027"))
                {
                    // Exclude virtual adapters from VMWare and VirtualBox by default
                    ExcludedNetworkInterfaces.Add(iface);
                }
            }
        }

        /// <summary>
        /// Resolved again on every access: the _helper field if it is set, otherwise an IoC lookup;
        /// when it is null, nothing is loaded from file or saved to it.
        /// </summary>
        private static IDiscoveryXMLFileHelper XmlFileHelper
        {
            get
            {
                return _helper ?? FenveZa.Core.IoC.TryGetInstance<IDiscoveryXMLFileHelper>();
            }
        }

        /// <summary>
        /// In merge mode each protocol enabled in settings overwrites that protocol's part of the
        /// default and switches it on, while a disabled protocol leaves the default unchanged
        /// rather than turning it off (ScanRTU=false, ScanEthernet=true replaces only the interface
        /// exclusions). Otherwise the default becomes a clone, so later edits to settings do not
        /// leak into it.
        /// </summary>
        public static void SetDefaults(DiscoverySettings settings, bool updateOnlyEnabledProtocols = false, bool save = false)
        {
            if (updateOnlyEnabledProtocols)
            {
                // Merging needs an existing default to write into.
                if (_defaultSettings == null)
                {
                    LoadDefaults();
                }

                if (settings.ScanRTU)
                {
                    _defaultSettings.ScanRTU = true;
                    _defaultSettings.ExcludedSerialPorts.Clear();
                    _defaultSettings.ExcludedSerialPorts.AddRange(settings.ExcludedSerialPorts);

                    _defaultSettings.StartRtuNode = settings.StartRtuNode;
                    _defaultSettings.EndRtuNode = settings.EndRtuNode;
                }
                if (settings.ScanEthernet)
                {
                    _defaultSettings.ScanEthernet = true;
                    _defaultSettings.ExcludedNetworkInterfaces.Clear();
                    _defaultSettings.ExcludedNetworkInterfaces.AddRange(settings.ExcludedNetworkInterfaces);
                }
            }
            else
            {
                _defaultSettings = settings.Clone();
            }

            // Saving is skipped when no file helper resolves.
            if (save && XmlFileHelper != null)
            {
                XmlFileHelper.UpdateConnectionSettings(_defaultSettings);
            }
        }

        /// <summary>
        /// Replaces _defaultSettings on every call; unlike Default, it returns the shared instance
        /// itself, so edits to the result change the default.
        /// </summary>
        public static DiscoverySettings LoadDefaults()
        {
            if (XmlFileHelper != null)
            {
                _defaultSettings = XmlFileHelper.ConnectionSettings;
            }

            // Falls back to fresh settings if no helper exists or the helper returns null.
            if (XmlFileHelper == null || _defaultSettings == null)
            {
                _defaultSettings = new DiscoverySettings();
                _defaultSettings.InitialiseDefaultEthernetExclusionList();
            }

            return _defaultSettings;
        }

        /// <summary>
        /// Loads lazily on first access and hands out a clone each time.
        /// </summary>
        public static DiscoverySettings Default
        {
            get
            {
                if (_defaultSettings == null)
                {
                    LoadDefaults();
                }

                return _defaultSettings.Clone();
            }
        }

        /// <summary>
        /// Any exception from reading or parsing the file is swallowed, so null means the load
        /// failed, the ConnectionSettings element is missing or the schema version was rejected.
        /// </summary>
        public static DiscoverySettings LoadFromFile(string file)
        {
            try
            {
                XDocument docObject = XDocument.Load(file);
                return LoadFromXml(docObject.Root);
            }
            catch
            {
                // Error loading
            }

            return null;
        }

        /// <summary>
        /// Accepts either the ConnectionSettings element itself or a parent holding it as a direct
        /// child. The result starts from constructor defaults, so a missing section keeps them
        /// (nodes 1..5, both protocols scanned).
        /// </summary>
        public static DiscoverySettings LoadFromXml(XElement connectionNode)
        {
            if (connectionNode == null)
            {
                throw new ArgumentNullException("connectionNode");
            }
            if (connectionNode.Name != ConnectionSettingsElementName)
            {
                connectionNode = connectionNode.Element(ConnectionSettingsElementName);
                if (connectionNode == null)
                {
                    return null;
                }
            }
            var version = connectionNode.Attribute(SchemaVersionAttribName);
            int versionNo;
            // A missing version attribute is accepted; "abc" or "0" (below MinSchemaVersion) makes
            // the method return null.
            if (version != null && (!int.TryParse(version.Value, out versionNo) || versionNo < MinSchemaVersion))
            {
                return null;
            }

            DiscoverySettings settings = new DiscoverySettings();

            #region Load Ethernet Interface Settings

            // Reads every child of each ExcludedEthernetSettings element, whatever its name, as an
            // interface Id; Ids with no current Up interface are dropped and repeated Ids are
            // added once.
            foreach (var excEthernet in connectionNode.Elements(ExcEthernetSettingsElementName).Elements())
            {
                if (settings.AllNetworkInterfaces.Any(i => i.Id == excEthernet.Value))
                {
                    if (!settings.ExcludedNetworkInterfaces.Any(i => i.Id == excEthernet.Value))
                    {
                        settings.ExcludedNetworkInterfaces.Add(settings.AllNetworkInterfaces.FirstOrDefault(i => i.Id == excEthernet.Value));
                    }
                }
            }

            #endregion

            #region Load Serial Port Settings

            XElement excludedPortsNode = connectionNode.Element("ExcludedRTUSettings");
            if (excludedPortsNode != null)
            {
                foreach (var excRtu in excludedPortsNode.Elements(ExcRTUPortElementName))
                {
                    // An entry is skipped unless both PortNumber and BaudRate exist, although only
                    // PortNumber is read; SaveToXml writes a BaudRate placeholder so its own
                    // output passes. The port must exist now, matched by string comparison, and
                    // repeated entries are not filtered.
                    if (excRtu.Element("PortNumber") != null && excRtu.Element("BaudRate") != null)
                    {
                        ComPortInformation port = settings.AllSerialPorts.FirstOrDefault(
                            x => x.PortNumber.ToString() == excRtu.Element("PortNumber").Value);
                        if (port != null)
                        {
                            settings.ExcludedSerialPorts.Add(port.PortNumber);
                        }
                    }
                }
            }

            #endregion

            #region Node Range

            XElement nodeRangeNode = connectionNode.Element(NodeRangeElementName);
            if (nodeRangeNode != null)
            {
                // Convert.ToInt32 throws on text that is not numeric. Values are applied in
                // document order through the setters, so StartNode 10 followed by EndNode 3
                // becomes 10..10 and then 3..3, while an out-of-range value such as 300 is
                // ignored.
                foreach (XElement range in nodeRangeNode.Elements())
                {
                    if (range.Name == "StartNode")
                    {
                        settings.StartRtuNode = Convert.ToInt32(range.Value);

                    }
                    if (range.Name == "EndNode")
                    {
                        settings.EndRtuNode = Convert.ToInt32(range.Value);
                    }
                }
                // Keeps the loaded range within 1..247 with end not below start.
                if (settings.StartRtuNode < 1 || settings.StartRtuNode > 247)
                {
                    settings.StartRtuNode = 1;
                }
                if (settings.EndRtuNode > 247)
                {
                    settings.EndRtuNode = 247;
                }

                if (settings.EndRtuNode < settings.StartRtuNode)
                {
                    settings.EndRtuNode = settings.StartRtuNode;
                }
            }

            #endregion

            #region Excluded Protocols

            // Each Protocol value "Ethernet" or "Rtu" turns that scan off, and other values are
            // ignored; if the element is missing, both scans stay on.
            XElement excProtocolNode = connectionNode.Element(ExcludedProtocolElementName);
            if (excProtocolNode != null)
            {
                foreach (XElement excProtocol in excProtocolNode.Elements("Protocol"))
                {
                    if (excProtocol.Value == "Ethernet")
                    {
                        settings.ScanEthernet = false;
                    }
                    if (excProtocol.Value == "Rtu")
                    {
                        settings.ScanRTU = false;
                    }
                }
            }

            #endregion

            return settings;
        }

        /// <summary>
        /// Each protocol that is not scanned is listed under ExcludedProtocol, which LoadFromXml
        /// reads back into ScanRTU and ScanEthernet.
        /// </summary>
        public static XElement SaveToXml(DiscoverySettings connectionSettings)
        {
            // Create document Element
            XElement connectionNode = new XElement(ConnectionSettingsElementName);

            // LoadFromXml rejects a document whose version is below MinSchemaVersion.
            connectionNode.Add(new XAttribute(SchemaVersionAttribName, CurrentSchemaVersion));

            // Save Ethernet settings
            XElement excEthernetNode = new XElement(ExcEthernetSettingsElementName);
            // Each excluded interface is saved by its Id, which LoadFromXml matches against the
            // interfaces that are Up when it runs.
            foreach (var ethSetting in connectionSettings.ExcludedNetworkInterfaces)
            {
                excEthernetNode.Add(new XElement("Id", ethSetting.Id));

            }

            connectionNode.Add(excEthernetNode);

            // Save SerialPort Settings
            XElement excRtuNode = new XElement(ExcRtuSettingsElementName);
            foreach (var serialPort in connectionSettings.ExcludedSerialPorts)
            {
                // Each port entry gets a BaudRate placeholder because LoadFromXml skips entries
                // that lack that element.
                XElement publicProp = new XElement(ExcRTUPortElementName);
                excRtuNode.Add(publicProp);
                publicProp.Add(new XElement("PortNumber", serialPort));

                publicProp.Add(new XElement("BaudRate", "NULL"));

            }
            connectionNode.Add(excRtuNode);

            // This element is always written, even when empty; an empty one means both protocols
            // are scanned.
            XElement withExProtocolNode = new XElement(ExcludedProtocolElementName);
            if (!connectionSettings.ScanEthernet)
            {
                withExProtocolNode.Add(new XElement("Protocol", "Ethernet"));
            }

            if (!connectionSettings.ScanRTU)
            {
                withExProtocolNode.Add(new XElement("Protocol", "Rtu"));
            }

            connectionNode.Add(withExProtocolNode);

            // Sections are looked up by name when read back, so their order here does not matter.
            XElement nodeRangeNode = new XElement(NodeRangeElementName);
            nodeRangeNode.Add(new XElement("StartNode", connectionSettings.StartRtuNode));
            nodeRangeNode.Add(new XElement("EndNode", connectionSettings.EndRtuNode));
            connectionNode.Add(nodeRangeNode);

            return connectionNode;
        }

        /// <summary>
        /// These element names are shared by SaveToXml and LoadFromXml, and changing one breaks
        /// reading of files already saved.
        /// </summary>
        private const string ExcEthernetSettingsElementName = "ExcludedEthernetSettings";
        private const string ExcRTUPortElementName = "ExcludedRTUPort";
        private const string ExcRtuSettingsElementName = "ExcludedRTUSettings";
        private const string NodeRangeElementName = "NodeRange";
        private const string ExcludedProtocolElementName = "ExcludedProtocol";
        private const string ConnectionSettingsElementName = "ConnectionSettings";

        /// <summary>
        /// Files are written at CurrentSchemaVersion, and LoadFromXml returns null for any version
        /// below MinSchemaVersion.
        /// </summary>
        private const string SchemaVersionAttribName = "version";
        private const int CurrentSchemaVersion = 1;
        private const int MinSchemaVersion = 1;

        /// <summary>
        /// Null until LoadDefaults or SetDefaults runs; it is shared by every caller in the
        /// process.
        /// </summary>
        private static DiscoverySettings _defaultSettings;

        /// <summary>
        /// When set, it takes precedence over the IoC lookup in XmlFileHelper.
        /// </summary>
        private static IDiscoveryXMLFileHelper _helper = null;

    }
}
