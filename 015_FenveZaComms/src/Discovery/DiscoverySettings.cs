using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;
using System.Linq;
using FenveZa.CommsServer;
using FenveZa.CommsServer.Utils;
using FenveZa.Connection;
using System.Xml;

namespace FenveZa.Comms.Discovery
{
	/// <summary>
	/// Container object to store discovery settings
	/// </summary>
	public sealed class DiscoverySettings
	{
		/// <summary>
		/// Result of validation of discovery settings
		/// </summary>
		public enum ValidationResult
		{
			/// <summary>
			/// Settings are ok
			/// </summary>
			Ok,

			/// <summary>
			/// No protocols are enabled
			/// </summary>
			NothingToScan,

			/// <summary>
			/// An invalid network range was enetered
			/// </summary>
			InvalidNetworkRange,

			/// <summary>
			/// Too many nodes within network range to be scanned
			/// </summary>
			TooManyNodesToScan
		};

		#region Private Constants

		/// <summary>
		/// XML tag name for root of discovery settings.
		/// </summary>
		private const string RootElementName = "DiscoverySettings";

		/// <summary>
		/// XML tag for connection settings section.
		/// </summary>
		public const string ConnectionSettingElementName = "ConnectionSettings";

		/// <summary>
		/// Maximum allowed schema version
		/// </summary>
		private const int MaxSchemaVersion = 4;

		/// <summary>
		/// Minimum allowed schema vwesion
		/// </summary>
		private const int MinSchemaVersion = 1;

		/// <summary>
		/// Current schema version for saving.
		/// </summary>
		private const int SchemaVersion = 2;

		/// <summary>
		/// XML tag name of ths ethernet network interface list.
		/// </summary>
		private const string ExcEthernetSettingsElementName = "ExcludedEthernetSettings";

		/// <summary>
		/// XML tag name of RTU ports.
		/// </summary>
		private const string ExcRTUPortElementName = "ExcludedRTUPort";

		/// <summary>
		/// XML tag name of serial ports collection.
		/// </summary>
		private const string ExcRtuSettingsElementName = "ExcludedRTUSettings";

		/// <summary>
		/// XML tag for node range element
		/// </summary>
		private const string NodeRangeElementName = "NodeRange";

		/// <summary>
		/// XML tag for excluded protocol element.
		/// </summary>
		private const string ExcludedProtocolElementName = "ExcludedProtocol";

		/// <summary>
		/// Xml tag for connection settings.
		/// </summary>
		private const string ConnectionSettingsElementName = "ConnectionSettings";

		/// <summary>
		/// Name of ethernet subnet element
		/// </summary>
		private const string EthernetSubnetScanElementName = "EthernetSubnetScan";

		/// <summary>
		/// Element name for ADS Master NetID.
		/// </summary>
		private const string ADSMasterNetIDElementName = "ADSMasterNetID";

		/// <summary>
		/// Xml tag for version attribute of nodes/elements.
		/// </summary>
		private const string SchemaVersionAttribName = "version";

		/// <summary>
		/// Current schema version of the settings file.
		/// </summary>
		private const int CurrentSchemaVersion = 1;

		/// <summary>
		/// MAC addresses starting with this string are part of the OUI range reserved for VMWare.
		/// </summary>
		private const String VmwareMacOui = "005056";

		/// <summary>
		/// MAC address starting with this string are part of the OUI range reserved for Virtualbox
		/// </summary>
		private const String VirtualBoxMacOui = "080027";

		/// <summary>
		/// MAC address starting with this string are part of the OUI range reserved for Hyper-V
		/// </summary>
		private const String HyperVMacOui = "00155D";

		#endregion

		#region Public Properties

		/// <summary>
		/// Enable scanning of RTU devices
		/// </summary>
		public bool ScanRTU { get; set; }

		/// <summary>
		/// Enable scanning of Ethernet devices
		/// </summary>
		public bool ScanEthernet { get; set; }

		/// <summary>
		/// Enable scanning of BLE devices
		/// </summary>
		public bool ScanBluetoothLE { get; set; }

		/// <summary>
		/// Enable scanning of TwinCAT ADS devices
		/// </summary>
		public bool ScanTwinCATADS { get; set; }

		/// <summary>
		/// Enable scanning for a custom protocol
		/// </summary>
		public Guid CustomProtocolIdentifier { get; set; }

		/// <summary>
		/// Whether a subnet or range has been selected for the scan
		/// </summary>
		public bool IsSubnetScan { get; set; }

		/// <summary>
		/// The network or start address - depending on the range/subnet selection
		/// </summary>
		public IPAddress NetworkOrStartAddress { get; set; }

		/// <summary>
		/// The network mask or end address - depending on the range/subnet selection
		/// </summary>
		public IPAddress NetmaskOrEndAddress { get; set; }

		/// <summary>
		/// AMS Net ID of the Beckhoff TwinCAT controller.
		/// </summary>
		public string TwinCATControllerAMSNetId { get; set; }

		/// <summary>
		/// Check the subnet scan settings are valid
		/// </summary>
		public bool IsSubnetValid
		{
			get
			{
				return NetworkOrStartAddress != null
					&& NetmaskOrEndAddress != null
					&& !Equals(NetworkOrStartAddress, IPAddress.None)
					&& !Equals(NetworkOrStartAddress, IPAddress.Broadcast)
					&& !Equals(NetmaskOrEndAddress, IPAddress.None);
			}
		}

		/// <summary>
		/// Whether a valid subnet range has been entered for scanning
		/// </summary>
		public bool IsSubnetScanAndValid
		{
			get
			{
				return IsSubnetScan
					&& IsSubnetValid;
			}
		}

		/// <summary>
		/// Get the a list of all network interfaces that have an 'Up' status
		/// </summary>
		public List<NetworkInterface> AllNetworkInterfaces
		{
			get
			{
				// Each call asks the system again and returns new NetworkInterface objects, so
				// interfaces must be compared by Id rather than by reference.
				return NetworkInterface.GetAllNetworkInterfaces()
										.Where(x => x.OperationalStatus == OperationalStatus.Up)
										.ToList();
			}
		}

		/// <summary>
		/// Gets the full list of serial ports available.
		/// </summary>
		public List<ComPortInformation> AllSerialPorts
		{
			get { return ComPortHelper.GetPorts(); }
		}

		/// <summary>
		/// Range of RTU nodes to scan for, start
		/// </summary>
		public int StartRtuNode
		{
			get { return _startRtuNode; }
			set
			{
				// Values outside MinRtuNode to MaxRtuNode are ignored without an error. Raising
				// the start past the end pulls the end up with it, so start never exceeds end.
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

		/// <summary>
		/// Range of RTU nodes to scan for, end
		/// </summary>
		public int EndRtuNode
		{
			get { return _endRtuNode; }
			set
			{
				// Lowering the end below the start pulls the start down with it. For example, with
				// a range of 10 to 20, setting the end to 5 gives 5 to 5.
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
		/// Gets the first IP address to be used with an ethernet network scan.
		/// Derived from the subnet scan, or if IP range has been selected, the start IP address.
		/// </summary>
		public IPAddress FirstIpAddress
		{
			get
			{
				return IsSubnetValid
					? (IsIpRangeRatherThanSubnet
						? NetworkOrStartAddress
						: NetworkInterfaceData.GetNetworkAddress(NetworkOrStartAddress, NetmaskOrEndAddress))
					: IPAddress.None;
			}
		}

		/// <summary>
		/// Gets the last IP address to be used with an ethernet network scan.
		/// Drived from the subnet mask, or if an IP range has been selected, the end IP address.
		/// </summary>
		public IPAddress LastIpAddress
		{
			get
			{
				return IsSubnetValid
					? (IsIpRangeRatherThanSubnet
						? NetmaskOrEndAddress
						: NetworkInterfaceData.GetLastHostAddress(FirstIpAddress, NetmaskOrEndAddress))
					: IPAddress.None;
			}
		}

		/// <summary>
		/// Determines whether a specific IP range has been chosen, over a subnet. This is worked out from the IP address that has been entered
		/// </summary>
		private bool IsIpRangeRatherThanSubnet
		{
			get
			{
				if (NetmaskOrEndAddress == null)
				{
					return false;
				}
				byte[] msk = NetmaskOrEndAddress.GetAddressBytes();
				return msk.Length != 4 || msk[0] != 255 || msk[1] != 255;
			}
		}

		/// <summary>
		/// Serial ports excluded from being scanned
		/// </summary>
		public List<int> ExcludedSerialPorts { get; set; }

		/// <summary>
		/// Network interfaces excluded from being scanned
		/// </summary>
		public List<NetworkInterface> ExcludedNetworkInterfaces { get; set; }

		/// <summary>
		/// Determines whether devices with no serial numbers should be shown
		/// </summary>
		public bool ShowNoSerialBluetoothDevices { get; set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Default constructor
		/// </summary>
		public DiscoverySettings()
		{
			_startRtuNode = MinRtuNode;
			// Default RTU node range is 1 to 5.
			_endRtuNode = 5;

			ScanRTU = true;
			ScanEthernet = true;
			ScanBluetoothLE = true;

			ExcludedSerialPorts = new List<int>();
			ExcludedNetworkInterfaces = new List<NetworkInterface>();

			IsSubnetScan = false;
			// IPAddress(long) treats the value as little-endian bytes, so 0x0101A8C0 gives the
			// octets C0 A8 01 01, which is 192.168.1.1.
			NetworkOrStartAddress = new IPAddress(0x0101A8C0); // 192.168.1.1
			NetmaskOrEndAddress = new IPAddress(0xFE01A8C0);   // 192.168.1.254

			ScanTwinCATADS = true;
			TwinCATControllerAMSNetId = "0.0.0.0.0.0";
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Outputs these settings to an XmlElement.
		/// </summary>
		/// <returns>The xmlElement containing the settings</returns>
		public XElement SaveToXml()
		{
			return SaveToXml(this);
		}

		/// <summary>
		/// Returns a copy of the current discovery settings with any changes from
		/// previous uses removed.
		/// </summary>
		/// <returns>A new DiscoverySettings object</returns>
		public DiscoverySettings Clone()
		{
			// The addresses are copied as references, and the exclusion lists are new lists
			// holding the same elements. CustomProtocolIdentifier and ShowNoSerialBluetoothDevices
			// are not copied, so they take their default values.
			DiscoverySettings newSettings = new DiscoverySettings
			{
				StartRtuNode = StartRtuNode,
				EndRtuNode = EndRtuNode,
				ScanEthernet = ScanEthernet,
				ScanRTU = ScanRTU,
				ScanBluetoothLE = ScanBluetoothLE,
				ScanTwinCATADS = ScanTwinCATADS,
				IsSubnetScan = IsSubnetScan,
				NetworkOrStartAddress = NetworkOrStartAddress,
				NetmaskOrEndAddress = NetmaskOrEndAddress,
				TwinCATControllerAMSNetId = TwinCATControllerAMSNetId
			};

			if (ExcludedNetworkInterfaces != null)
			{
				newSettings.ExcludedNetworkInterfaces.AddRange(ExcludedNetworkInterfaces);
			}

			if (ExcludedSerialPorts != null)
			{
				newSettings.ExcludedSerialPorts.AddRange(ExcludedSerialPorts);
			}
			return newSettings;
		}


		/// <summary>
		/// Copy settings from another DiscoverySettings object to this one
		/// </summary>
		/// <param name="other">The discovery settings to copy from</param>
		/// <param name="enabledProtocolsOnly">For convenience whether or not to only copy settings for protocols that
		/// have bene enabled in the other settings.</param>
		public void CopyFrom(DiscoverySettings other, bool enabledProtocolsOnly)
		{
			if (other == null)	
			{
				return;
			}
			// settings that are also saved in the network explorer's dlls need to be akcnoweldge when other.Enabled==false
			if (!enabledProtocolsOnly || other.ScanEthernet)
			{
				ScanEthernet = other.ScanEthernet;
				ExcludedNetworkInterfaces.Clear();
				// Throws if other's list is null. The constructor always creates one, but the
				// property setter can replace it with null.
				ExcludedNetworkInterfaces.AddRange(other.ExcludedNetworkInterfaces);
				IsSubnetScan = other.IsSubnetScan;
				NetworkOrStartAddress = other.NetworkOrStartAddress;
				NetmaskOrEndAddress = other.NetmaskOrEndAddress;
				TwinCATControllerAMSNetId = other.TwinCATControllerAMSNetId;
			}

			//settings that are also saved in the network explorer's dlls need to be akcnoweldge when other.Enabled==false
			if (!enabledProtocolsOnly || other.ScanRTU)
			{
				ScanRTU = other.ScanRTU;
				ExcludedSerialPorts.Clear();
				ExcludedSerialPorts.AddRange(other.ExcludedSerialPorts);

				// The start is set first. If the new start is above the current end, the end is
				// pulled up, and then the next line sets the end to its own value.
				StartRtuNode = other.StartRtuNode;
				EndRtuNode = other.EndRtuNode;
			}
			//settings that are also saved in the network explorer's dlls need to be akcnoweldge when other.Enabled==false
			if (!enabledProtocolsOnly || other.ScanBluetoothLE)
			{
				ScanBluetoothLE = other.ScanBluetoothLE;
			}
			if (!enabledProtocolsOnly || other.ScanTwinCATADS)
			{
				ScanTwinCATADS = other.ScanTwinCATADS;
			}
		}

		/// <summary>
		/// Populates the all ethernet interfaces list with those excluded by default.. loopback or virtualisation interace
		/// </summary>
		public void InitialiseDefaultEthernetExclusionList()
		{
			ExcludedNetworkInterfaces.Clear();
			foreach (NetworkInterface nif in AllNetworkInterfaces)
			{
				if (IsEthernetInterfaceExcludedByDefault(nif))
				{
					ExcludedNetworkInterfaces.Add(nif);
				}
			}
		}

		/// <summary>
		/// Gets whether a network interface is excluded by default. Excluded are the loopback interface, and the 
		/// interfaces created by the VMware or Virtualbox virtualisation softwares.
		/// </summary>
		/// <param name="nif">The network interface</param>
		/// <returns>true if the network interface is excluded</returns>
		public static bool IsEthernetInterfaceExcludedByDefault(NetworkInterface nif)
		{
			// Hyper-V adapters (HyperVMacOui) are not matched here and stay included.
			// PhysicalAddress.ToString gives uppercase hex with no separators, which matches the
			// OUI strings.
			return nif.NetworkInterfaceType == NetworkInterfaceType.Loopback
				   || nif.GetPhysicalAddress().ToString().StartsWith(VmwareMacOui)
				   || nif.GetPhysicalAddress().ToString().StartsWith(VirtualBoxMacOui);
		}


		/// <summary>
		/// Create a NetworkExplorerArguments object from the discovery settings
		/// </summary>
		/// <returns>New NetworkExplorerArguments object with settings set from SimpleDiscoverySettings
		/// object</returns>
		public NetworkExplorerArguments CreateNetworkExplorerArguments()
		{
			NetworkExplorerArguments netExplorerArguments = new NetworkExplorerArguments {WhichProtocols = 0};

			if (ScanRTU)
			{
				NetworkExplorerRTUArguments rtuArguments = new NetworkExplorerRTUArguments()
				{
					FromRTUNode = Convert.ToInt32(StartRtuNode),
					ToRTUNode = Convert.ToInt32(EndRtuNode)
				};

				List<COMPort> comPorts = new List<COMPort>();
				foreach (ComPortInformation p in AllSerialPorts)
				{
					// A null exclusion list means every port is scanned. A null BaudRate is passed
					// through to the server unchanged.
					if (ExcludedSerialPorts == null || !ExcludedSerialPorts.Contains(p.PortNumber))
					{
						comPorts.Add(new COMPort() { PortNumber = p.PortNumber, BaudRate = null });
					}
				}
				rtuArguments.ComPorts = comPorts;

				netExplorerArguments.RTUArguments = rtuArguments;
				netExplorerArguments.WhichProtocols |= NetworkExplorerArguments.T_EXPLORE_FLAGS.RTU;
			}

			if (ScanEthernet)
			{
				NetworkExplorerEthernetArguments ethernetArguments = new NetworkExplorerEthernetArguments();

				List<NetworkInterface> allowedInterfaces = new List<NetworkInterface>();
				foreach (NetworkInterface ethSetting in AllNetworkInterfaces)
				{
					if (ExcludedNetworkInterfaces == null ||
						ExcludedNetworkInterfaces.All(x => x.Id != ethSetting.Id))
					{
						allowedInterfaces.Add(ethSetting);
					}
				}

				ethernetArguments.NetworkInterfaces = allowedInterfaces;
				// When this check fails, no addresses are set, and the ethernet arguments go to
				// the server with only the interface list.
				if (IsSubnetScan && IsValidIp(NetworkOrStartAddress, false) && IsValidIp(NetmaskOrEndAddress, true))
				{
					ethernetArguments.NetworkOrStartAddress = NetworkOrStartAddress;
					ethernetArguments.SubnetMaskOrEndAddress = NetmaskOrEndAddress;
				}
				netExplorerArguments.EthernetArguments = ethernetArguments;
				netExplorerArguments.WhichProtocols |= NetworkExplorerArguments.T_EXPLORE_FLAGS.ETHERNET;
			}
			
			if (this.ScanTwinCATADS)
			{
				// If no engine is registered for the ADS address, the ADS scan is skipped without
				// an error and its flag stays clear.
				ICustomProtocolEngine twincatEngine = CustomProtocolManager.GetProtocolEngine(CommsAddress.CreateTwinCATADSAddress(this.TwinCATControllerAMSNetId));
				if (twincatEngine != null)
				{
					netExplorerArguments.CustomArguments = new INetworkExplorerCustomArguments[] { twincatEngine.CreateNetworkArguments(this.TwinCATControllerAMSNetId) };
					netExplorerArguments.WhichProtocols |= NetworkExplorerArguments.T_EXPLORE_FLAGS.CUSTOM;
				}				
			}

			if (ScanBluetoothLE)
			{
				netExplorerArguments.WhichProtocols |= NetworkExplorerArguments.T_EXPLORE_FLAGS.BLE;
			}

			// These two flags are set whatever protocols are enabled.
			netExplorerArguments.SuppressNodeDiscoveredEventForDuplicates = true;
			netExplorerArguments.IgnoreBLEDevicesWithNoSerial = !ShowNoSerialBluetoothDevices;

			return netExplorerArguments;
		}

		/// <summary>
		/// Name the discovery service (047) uses: with save, the same as <see cref="UpdateDefaults"/>;
		/// without, the defaults become a clone of the settings and nothing is saved.
		/// </summary>
		public static void SetDefaults(DiscoverySettings settings, bool updateOnlyEnabledProtocols, bool save)
		{
			if (save)
			{
				UpdateDefaults(settings, updateOnlyEnabledProtocols);
			}
			else
			{
				_defaultSettings = settings.Clone();
			}
		}

		/// <summary>
		/// Updates the defaults
		/// </summary>
		/// <param name="settings">The new settings to use for the default</param>
		/// <param name="updateOnlyEnabledProtocols">Whether to update all settings or only those for enabled protocols</param>
		/// <param name="file">The file to save to. If not passed in, uses last load path</param>
		public static void UpdateDefaults(DiscoverySettings settings, bool updateOnlyEnabledProtocols = false, string file = null)
		{
			// In partial mode, the protocol flags are always copied, but the lists and ranges are
			// copied only for enabled protocols. In full mode, the defaults become a clone.
			if (updateOnlyEnabledProtocols)
			{
				if (_defaultSettings == null)
				{
					LoadDefaults(file);
				}

				if (settings.ScanRTU)
				{
					_defaultSettings.ScanRTU = true;
					_defaultSettings.ExcludedSerialPorts.Clear();
					_defaultSettings.ExcludedSerialPorts.AddRange(settings.ExcludedSerialPorts);

					_defaultSettings.StartRtuNode = settings.StartRtuNode;
					_defaultSettings.EndRtuNode = settings.EndRtuNode;
				}
				else { _defaultSettings.ScanRTU = false; }

				if (settings.ScanEthernet)
				{
					_defaultSettings.ScanEthernet = true;
					_defaultSettings.ExcludedNetworkInterfaces.Clear();
					_defaultSettings.ExcludedNetworkInterfaces.AddRange(settings.ExcludedNetworkInterfaces);
					_defaultSettings.IsSubnetScan = settings.IsSubnetScan;
					_defaultSettings.NetworkOrStartAddress = settings.NetworkOrStartAddress;
					_defaultSettings.NetmaskOrEndAddress = settings.NetmaskOrEndAddress; 
				}
				else { _defaultSettings.ScanEthernet = false; }

				_defaultSettings.ScanBluetoothLE = settings.ScanBluetoothLE;
				
				_defaultSettings.ScanTwinCATADS = settings.ScanTwinCATADS;
			}
			else
			{
				// Clone drops CustomProtocolIdentifier and ShowNoSerialBluetoothDevices from the
				// new defaults.
				_defaultSettings = settings.Clone();
			}

			if (!String.IsNullOrEmpty(file))
			{
				_defaultsFile = file;
			}
			SaveDefaults();
		}

		/// <summary>
		/// Load the defaults from a file.
		/// </summary>
		/// <param name="defaultFile">The file to load from</param>
		/// <returns>The loaded settings (may not have been loaded fromfile)</returns>
		public static DiscoverySettings LoadDefaults(string defaultFile)
		{
			_defaultsFile = defaultFile;
			// Load with noDefault set to true returns null on any failure, so the flag below
			// records whether the file was actually read.
			_defaultSettings = Load(defaultFile, true);
			DefaultsLoadedFromFile = _defaultSettings != null;

			if (_defaultSettings == null)
			{
				_defaultSettings = new DiscoverySettings();
				_defaultSettings.InitialiseDefaultEthernetExclusionList();
			}

			return _defaultSettings;
		}

		/// <summary>
		/// Saves the current default settings to the default file
		/// </summary>
		public static void SaveDefaults()
		{
			if (!String.IsNullOrEmpty(_defaultsFile))
			{
				_defaultSettings.Save(_defaultsFile);
			}
		}

		/// <summary>
		/// Gets the default settings object
		/// </summary>
		public static DiscoverySettings Default
		{
			get
			{
				if (_defaultSettings == null)
				{
					_defaultSettings = new DiscoverySettings();
					_defaultSettings.InitialiseDefaultEthernetExclusionList();
				}

				// Callers receive a clone, so changing the returned object does not change the
				// shared defaults. Use UpdateDefaults for that.
				return _defaultSettings.Clone();
			}
		}

		/// <summary>
		/// Loads Discovery settings from the xml element passed in
		/// </summary>
		/// <param name="connectionNode">The xml element to load the settings from</param>
		/// <returns>The loaded settings</returns>
		public static DiscoverySettings LoadFromXml(XElement connectionNode)
		{
			if (connectionNode == null) {
				throw new ArgumentNullException("connectionNode");
			}

			// If this is a file, then find the right node.
			if (connectionNode.Name != ConnectionSettingsElementName)
			{
				connectionNode = connectionNode.Element(ConnectionSettingsElementName);
				if (connectionNode == null)
				{
					return null;
				}
			}

			// Check version
			XAttribute schema = connectionNode.Attribute(SchemaVersionAttribName);
			// The settings are rejected only when the attribute is present and cannot be parsed. A
			// readable version below the minimum still loads, because the failed parse leaves sv
			// at 0 and the && skips it otherwise.
			if (schema != null && !int.TryParse(schema.Value, out int sv) && sv < MinSchemaVersion)
			{
				// Can't load unreadable settings
				return null;
			}

			// Convert to discovery setup object
			DiscoverySettings connectionSettings = new DiscoverySettings();

			// Get hold of excluded ethernet settings element
			foreach (XElement excEthernet in connectionNode.Elements(ExcEthernetSettingsElementName).Elements())
			{
				// Find a match in the actual list
				if (connectionSettings.AllNetworkInterfaces.Any(i => i.Id == excEthernet.Value)
					 && connectionSettings.ExcludedNetworkInterfaces.All(i => i.Id != excEthernet.Value))
				{
					connectionSettings.ExcludedNetworkInterfaces.Add(connectionSettings.AllNetworkInterfaces.FirstOrDefault(i => i.Id == excEthernet.Value));
				}
			}

			// Load excluded ports - make sure we validate against the format of saved data and
			// whether the ports are actually available.
			foreach (XElement excRtu in connectionNode.Elements(ExcRtuSettingsElementName).Elements(ExcRTUPortElementName))
			{
				// An entry without a BaudRate element is skipped, even though only the port number
				// is used below.
				if (excRtu.Element("PortNumber") != null && excRtu.Element("BaudRate") != null)
				{
					// Check that this is an actual port
					ComPortInformation port = connectionSettings.AllSerialPorts.FirstOrDefault(x => x.PortNumber.ToString() == excRtu.Element("PortNumber").Value);

					if (port != null)
					{
						connectionSettings.ExcludedSerialPorts.Add(port.PortNumber);
					}
				}
			}

			XElement nodeRange = connectionNode.Element(NodeRangeElementName);
			if (nodeRange != null)
			{
				foreach (XElement node in nodeRange.Elements())
				{
					if (node.Name == "StartNode")
					{
						// These go through the property setters, so out-of-range values are
						// silently ignored and the other end of the range moves to keep start no
						// greater than end. Convert.ToInt32 throws on text that is not a number.
						connectionSettings.StartRtuNode = Convert.ToInt32(node.Value);
					}
					if (node.Name == "EndNode")
					{
						connectionSettings.EndRtuNode = Convert.ToInt32(node.Value);
					}
				}

				// With the setters in place these clamps cannot change anything. They keep the
				// range within 1 to 247 and keep start no greater than end.
				if (connectionSettings.StartRtuNode < MinRtuNode || connectionSettings.StartRtuNode > MaxRtuNode)
				{
					connectionSettings.StartRtuNode = MinRtuNode;
				}

				if (connectionSettings.EndRtuNode > MaxRtuNode)
				{
					connectionSettings.EndRtuNode = MaxRtuNode;
				}

				if (connectionSettings.EndRtuNode < connectionSettings.StartRtuNode)
				{
					connectionSettings.EndRtuNode = connectionSettings.StartRtuNode;
				}
			}

			XElement excProtocolElement = connectionNode.Element(ExcludedProtocolElementName);
			if (excProtocolElement != null)
			{
				foreach (XElement excProtocol in excProtocolElement.Elements())
				{
					if (excProtocol.NodeType == XmlNodeType.Element && excProtocol.Name == "Protocol")
					{
						if (excProtocol.Value == "Rtu")
						{
							connectionSettings.ScanRTU = false;
						}
						if (excProtocol.Value == "Ethernet")
						{
							connectionSettings.ScanEthernet = false;
						}
						if (excProtocol.Value == "BluetoothLE")
						{
							connectionSettings.ScanBluetoothLE = false;
						}
						if (excProtocol.Value == "ADS")
						{
							connectionSettings.ScanTwinCATADS = false;
						}
					}
				}
			}

			XElement subnetElement = connectionNode.Element(EthernetSubnetScanElementName);
			// If the element has no attributes, IsSubnetScan and the addresses keep their
			// constructor defaults.
			if (subnetElement != null && subnetElement.HasAttributes)
			{
				bool enabled = false;
				// A missing or unreadable Enabled attribute leaves the scan disabled.
				Boolean.TryParse(subnetElement.Attribute("Enabled")?.Value, out enabled);
				connectionSettings.IsSubnetScan = enabled;

				XElement subnetIpElement = subnetElement.Element("Subnet");
				if (subnetIpElement != null)
				{
					IPAddress subnetAddress;
					if (IPAddress.TryParse(subnetIpElement.Attribute("Address")?.Value, out subnetAddress))
					{
						connectionSettings.NetworkOrStartAddress = subnetAddress;
					}

					if (IPAddress.TryParse(subnetIpElement.Attribute("EndAddressOrMask")?.Value, out subnetAddress))
					{
						connectionSettings.NetmaskOrEndAddress = subnetAddress;
					}
				}
				else
				{
					// Without a Subnet child there are no addresses, so the subnet scan is forced
					// off.
					connectionSettings.IsSubnetScan = false;
				}
			}

			XElement adsMasterElement = connectionNode.Element(ADSMasterNetIDElementName);
			if (adsMasterElement != null && adsMasterElement.HasAttributes)
			{
				XAttribute netIDAttribute = adsMasterElement.Attribute("NetID");
				if (netIDAttribute != null)
				{
					connectionSettings.TwinCATControllerAMSNetId = netIDAttribute.Value;
				}				
			}

			// Normalise the loaded discovery settings
			connectionSettings.Normalise();

			// If no protocols enabled, at least one should be enabled.
			if (!connectionSettings.ScanEthernet && !connectionSettings.ScanRTU && !connectionSettings.ScanTwinCATADS && !connectionSettings.ScanBluetoothLE)
			{
				if (connectionSettings.AllNetworkInterfaces.Count > 0)
				{
					connectionSettings.ScanEthernet = true;
					connectionSettings.InitialiseDefaultEthernetExclusionList();
					// Special case - we don't want the default settings to exclude everything.
					if (!connectionSettings.AreAnyEthernetAdaptersSelected())
					{
						connectionSettings.ExcludedNetworkInterfaces.Clear();
					}
				}
				else if (connectionSettings.AllSerialPorts.Count > 0)
				{
					connectionSettings.ScanRTU = true;
					connectionSettings.ExcludedSerialPorts.Clear();
				}
			}

			return connectionSettings;
		}

		/// <summary>
		/// Function to output DiscoverySettings object to an XmlElement.
		/// </summary>
		/// <param name="connectionSettings">The settings to save</param>
		/// <returns>The xmlElement containing the settings</returns>
		public static XElement SaveToXml(DiscoverySettings connectionSettings)
		{
			// We are effectivley outputting one element ("ConnectionSettings").
			XElement xRootElement = new XElement(ConnectionSettingsElementName);

			// Output version
			xRootElement.Add(new XAttribute(SchemaVersionAttribName, CurrentSchemaVersion));

			// Output excluded ethernets list
			XElement xExcludedEthernetElement = new XElement(ExcEthernetSettingsElementName);

			foreach (NetworkInterface nif in connectionSettings.ExcludedNetworkInterfaces)
			{
				xExcludedEthernetElement.Add(new XElement("Id", nif.Id));
			}

			xRootElement.Add(xExcludedEthernetElement);

			// Add rtu port settings
			XElement xExcludedRtuElement = new XElement(ExcRtuSettingsElementName);
			foreach (int p in connectionSettings.ExcludedSerialPorts)
			{
				XElement xPort = new XElement(ExcRTUPortElementName);
				xExcludedRtuElement.Add(xPort);
				xPort.Add(new XElement("PortNumber", p));
				xPort.Add(new XElement("BaudRate", "NULL"));
			}

			xRootElement.Add(xExcludedRtuElement);

			XElement excludedProtocols = new XElement(ExcludedProtocolElementName);
			if (!connectionSettings.ScanEthernet)
			{
				excludedProtocols.Add(new XElement("Protocol", "Ethernet"));
			}

			if (!connectionSettings.ScanRTU)
			{
				excludedProtocols.Add(new XElement("Protocol", "Rtu"));
			}

			if (!connectionSettings.ScanBluetoothLE)
			{
				excludedProtocols.Add(new XElement("Protocol", "BluetoothLE"));
			}

			if (!connectionSettings.ScanTwinCATADS)
			{
				excludedProtocols.Add(new XElement("Protocol", "ADS"));
			}

			xRootElement.Add(excludedProtocols);

			XElement nodeRange = new XElement(NodeRangeElementName);
			nodeRange.Add(new XElement("StartNode", connectionSettings.StartRtuNode));
			nodeRange.Add(new XElement("EndNode", connectionSettings.EndRtuNode));

			xRootElement.Add(nodeRange);

			XElement subnetScan = new XElement(EthernetSubnetScanElementName);
			if (connectionSettings.NetworkOrStartAddress != null && connectionSettings.NetmaskOrEndAddress != null)
			{
				subnetScan.Add(new XAttribute("Enabled", connectionSettings.IsSubnetScan),
					new XElement("Subnet", new XAttribute("Address", connectionSettings.NetworkOrStartAddress),
						new XAttribute("EndAddressOrMask", connectionSettings.NetmaskOrEndAddress))
				);
			}
			else
			{
				subnetScan.Add(new XAttribute("Enabled", false));
			}

			xRootElement.Add(subnetScan);

			XElement adsMasterElement = new XElement(ADSMasterNetIDElementName);
			adsMasterElement.Add(new XAttribute("NetID", connectionSettings.TwinCATControllerAMSNetId));
			xRootElement.Add(adsMasterElement);

			return xRootElement;
		}

		/// <summary>
		/// Load discovery settings from xml
		/// </summary>
		/// <param name="file">Xml doc to read from</param>
		/// <param name="noDefault">If true, returns null on failure to load. Else returns default settings.</param>
		/// <returns>The loaded settings</returns>
		public static DiscoverySettings Load(string file, bool noDefault = false)
		{
			if (file == null)
			{
				return noDefault ? null : Default;
			}

			XElement root;
			// LoadDoc returns null when the file is missing, cannot be parsed, has the wrong root
			// name, or has a version outside 1 to 4.
			if (LoadDoc(file, out root) == null)
			{
				return noDefault ? null : Default; 
			}

			//Original or non v3 file will not have root element - this will be caught by LoadDoc
			//New non Intl files will have a different root element, but with a ConnectionSettings item. We load that
			DiscoverySettings settings = null;
			XElement setupElement = root.Element(ConnectionSettingsElementName);
			if (setupElement != null)
			{
				settings = LoadFromXml(setupElement);
			}

			// Falls back to the default settings when there is no ConnectionSettings child or it
			// cannot be read, unless noDefault is set.
			return settings ?? (noDefault ? null : Default);
		}

		/// <summary>
		/// Save discovery settings to xml
		/// </summary>
		/// <param name="file">Config File to save this config to.</param>
		/// <returns>true if successful</returns>
		public bool Save(string file)
		{
			if (String.IsNullOrEmpty(file))
			{
				return false;
			}

			// Try to read existing file
			XElement root;
			// The existing file is reused so that other elements under the root are kept. Only the
			// ConnectionSettings element is replaced.
			XDocument doc = LoadDoc(file, out root);
			if (null == doc)
			{
				doc = new XDocument();
				// New files get root version 2, which is separate from the CurrentSchemaVersion of
				// 1 written on the ConnectionSettings element.
				root = new XElement(RootElementName, new XAttribute(SchemaVersionAttribName, SchemaVersion.ToString()));
				doc.Add(root);
			}

			// Save settings
			AddOrReplaceElement(root, SaveToXml(this));

			// GetDirectoryName returns an empty string for a bare file name, which needs no
			// directory created. Exceptions here are not caught, unlike those from doc.Save below.
			string directoryName = Path.GetDirectoryName(file);

			if (!String.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}

			try
			{
				doc.Save(file);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Validate the current discovery settings
		/// </summary>
		/// <returns>Validation result enum. Ok or a failure.</returns>
		public ValidationResult Validate()
		{
			// Normalise runs before the checks, so calling Validate can switch off Ethernet or RTU
			// and rewrite the start address on this object.
			Normalise();

			if (!ScanRTU && !ScanEthernet && !ScanBluetoothLE && !ScanTwinCATADS)
			{
				return ValidationResult.NothingToScan;
			}

			if (ScanEthernet && IsSubnetScan)
			{
				if (IsValidIp(NetmaskOrEndAddress, true))
				{
					IPAddress firstIp;
					IPAddress lastIp;
					if (IsIpRangeRatherThanSubnet)
					{
						firstIp = NetworkOrStartAddress;
						lastIp = NetmaskOrEndAddress;
					}
					else
					{
						firstIp = NetworkInterfaceData.GetFirstHostAddress(NetworkOrStartAddress, NetmaskOrEndAddress);
						lastIp = NetworkInterfaceData.GetLastHostAddress(NetworkOrStartAddress, NetmaskOrEndAddress);
					}
					byte[] bFirstIp = firstIp.GetAddressBytes();
					byte[] bLastIp = lastIp.GetAddressBytes();
					int begin = (bFirstIp[0] << 24) + (bFirstIp[1] << 16) + (bFirstIp[2] << 8) + bFirstIp[3];
					int end = (bLastIp[0] << 24) + (bLastIp[1] << 16) + (bLastIp[2] << 8) + bLastIp[3];
					if ((end - begin) < 0)
					{
						return ValidationResult.InvalidNetworkRange;
					}
					if ((end - begin) > MaxIpScanRange)
					{
						return ValidationResult.TooManyNodesToScan;
					}
				}

				if (!IsSubnetScanAndValid)
				{
					return ValidationResult.InvalidNetworkRange;
				}
			}

			return ValidationResult.Ok;
		}

		/// <summary>
		/// Determines if any of the ethernet adpaters are selected
		/// </summary>
		/// <returns><c>true</c> if at least one ethernet adapter is selected; <c>false</c> otherwise</returns>
		public bool AreAnyEthernetAdaptersSelected()
		{
			return AllNetworkInterfaces.Any(nic => ExcludedNetworkInterfaces.All(n => n.Id != nic.Id));
		}

		/// <summary>
		/// Determines if any comports are selected
		/// </summary>
		/// <returns><c>true</c> if at least one comport is selected; <c>false</c> otherwise</returns>
		public bool AreAnyComPortsSelected()
		{
			return AllSerialPorts.Any(port => !ExcludedSerialPorts.Contains(port.PortNumber));
		}

		#endregion

		#region Public Operators

		/// <summary>
		/// Convenience function to compare two sets of settings
		/// </summary>
		/// <param name="obj">The object to compare to this object</param>
		/// <returns>flag indicating equality</returns>
		public override bool Equals(object obj)
		{
			DiscoverySettings other = obj as DiscoverySettings;
			// Check for null and compare run-time types.  
			if (other == null)
			{
				return false;
			}

			// ScanBluetoothLE, ScanTwinCATADS and the ADS net id are not compared, so settings
			// that differ only in those count as equal.
			bool result = (ScanRTU == other.ScanRTU && ScanEthernet == other.ScanEthernet &&
						   StartRtuNode == other.StartRtuNode && EndRtuNode == other.EndRtuNode);

			// The serial ports are compared as sets, provided the counts are equal. Duplicates
			// could make lists with different contents compare as equal.
			if (ExcludedSerialPorts != null && other.ExcludedSerialPorts != null)
			{
				if (ExcludedSerialPorts.Count == other.ExcludedSerialPorts.Count)
				{
					foreach (int p in ExcludedSerialPorts)
					{
						if (!other.ExcludedSerialPorts.Contains(p))
						{
							result = false;
							break;
						}
					}
				}
				else
				{
					result = false;
				}
			}
			else if (ExcludedSerialPorts != null || other.ExcludedSerialPorts != null)
			{
				result = false;
			}

			if (ExcludedNetworkInterfaces != null && other.ExcludedNetworkInterfaces != null)
			{
				if (ExcludedNetworkInterfaces.Count == other.ExcludedNetworkInterfaces.Count)
				{
					foreach (NetworkInterface ni in ExcludedNetworkInterfaces)
					{
						if (other.ExcludedNetworkInterfaces.FirstOrDefault(ni2 => ni2.Id == ni.Id) == null)
						{
							result = false;
							break;
						}
					}
				}
				else
				{
					result = false;
				}
			}
			else if (ExcludedNetworkInterfaces != null || other.ExcludedNetworkInterfaces != null)
			{
				result = false;
			}

			// Compare the show subnet field value
			result = result && IsSubnetScan == other.IsSubnetScan;

			// Compare the subnet scan values, only if the subnet scan option is selected
			if (result && IsSubnetScan)
			{
				result = Equals(NetworkOrStartAddress, other.NetworkOrStartAddress);
				result = result && Equals(NetmaskOrEndAddress, other.NetmaskOrEndAddress);
			}

			return result;
		}
		
		/// <summary>
		/// Convenience function to generate a hash code for this object
		/// </summary>
		/// <returns>An int hash code</returns>
		public override int GetHashCode()
		{
			// GetHashCode uses ScanBluetoothLE, which Equals ignores, so two equal objects can
			// have different hash codes. It throws if either exclusion list is null.
			return (ScanEthernet ? 1 : 0) << 30 | ((ScanRTU ? 1 : 0) << 29 | (ScanBluetoothLE ? 1 : 0) << 28) |
				   (EndRtuNode << 20) + (StartRtuNode << 12) |
				   (ExcludedSerialPorts.Count << 8) | (ExcludedNetworkInterfaces.Count << 4)
				   | (IsSubnetScan ? 1 << 31 : 0);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Tries to open and read the XML for the xdocument. 
		/// </summary>
		/// <param name="file">The file to open</param>
		/// <param name="root">The root element of the parsed document or null if not read</param>
		/// <returns>Xml doc or null on failure / wrong schema</returns>
		private static XDocument LoadDoc(string file, out XElement root)
		{
			root = null;
			
			XDocument doc;
			try
			{
				// don't allow document istself to specify a resolver
				XmlReaderSettings settings = new XmlReaderSettings
				{
					IgnoreProcessingInstructions = true,
					DtdProcessing = DtdProcessing.Ignore,
					XmlResolver = null,
					IgnoreWhitespace = true
				};
				using (XmlReader reader = XmlReader.Create(file, settings))
				{
					doc = XDocument.Load(reader);
				}
			}
			catch (Exception)
			{
				return null;
			}

			root = doc.Root;

			if (root == null || root.Name != RootElementName ||
					!IsValidSchemaVersion(GetAttributeValueAsInt(root, SchemaVersionAttribName)))
			{
				return null;
			}

			return doc;
		}

		/// <summary>
		/// Determines whether a given version is a valid schema version.
		/// </summary>
		/// <param name="version">The version to verify.</param>
		/// <returns>Flag indicating validity</returns>
		private static bool IsValidSchemaVersion(int version)
		{
			return version >= MinSchemaVersion && version <= MaxSchemaVersion;
		}

		/// <summary>
		/// Replace an element with a new element
		/// </summary>
		/// <param name="parent">Parent element</param>
		/// <param name="element">The new element</param>
		private static void AddOrReplaceElement(XElement parent, XElement element)
		{
			if (element != null)
			{
				// Old elements do not have a "UniqueId" attribute to search on.
				// We do element searching based on all the attributes of the new element. If any match, an element is removed.
				XElement exist = FindExistingElementByAttributes(parent.Elements(element.Name), element);
				if (exist != null)
				{
					exist.ReplaceWith(element);
				}
				else
				{
					parent.Add(element);
				}
			}
		}

		/// <summary>
		/// Finds an existing element by iterating through the attributes of the xelement being added
		/// </summary>
		/// <param name="xElement">The list of elements to look through</param>
		/// <param name="element">The element attributes to match</param>
		/// <returns>The element found or null</returns>
		private static XElement FindExistingElementByAttributes(IEnumerable<XElement> xElement, XElement element)
		{
			foreach (XElement existingNode in xElement)
			{
				bool match = true;
				foreach (XAttribute attribute in existingNode.Attributes())
				{
					// Throws a NullReferenceException if an existing element has an attribute that
					// the new element lacks. Every existing attribute value must match for the
					// elements to count as the same. An existing element with no attributes always
					// matches.
					if (element.Attribute(attribute.Name).Value != attribute.Value)
					{
						match = false;
					}
				}
				if (match)
				{
					return existingNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Attempts to reads the int value of an attribute in an XML element. Converts to int.
		/// </summary>
		/// <param name="node">The element with the attribute</param>
		/// <param name="attributeName">The attribute name to look for</param>
		/// <param name="fallback">The value to fallback to if the conversion fails.</param>
		/// <returns>The attributes value</returns>
		private static int GetAttributeValueAsInt(XElement node, XName attributeName, int fallback = -1)
		{
			if (!int.TryParse(GetAttributeValue(node, attributeName, ""), out int result))
				return fallback;
			return result;
		}

		/// <summary>
		/// Reads the value of an attribute in an xml element as a string
		/// </summary>
		/// <param name="node">The element with the attribute</param>
		/// <param name="attributeName">The attribute name</param>
		/// <param name="fallback">The fall back value in case of failure</param>
		/// <returns>The value or empty string</returns>
		private static string GetAttributeValue(XElement node, XName attributeName, string fallback="")
		{
			XAttribute attribute = node.Attribute(attributeName);
			return attribute == null ? fallback : attribute.Value;
		}
		
		/// <summary>
		/// Checks if the IP address is a valid IP address for scanning
		/// </summary>
		/// <param name="ip">The ip address</param>
		/// <param name="allowBroadcast">Whether broadcast addresses are allowed</param>
		/// <returns>Whether is is valid or not</returns>
		private static bool IsValidIp(IPAddress ip, bool allowBroadcast)
		{
			return ip != null
				   && !Equals(ip, IPAddress.None)
				   && (!Equals(ip, IPAddress.Broadcast) | allowBroadcast);
		}

		/// <summary>
		/// Normalises the subnet scan value. If the subnet scan is disabled, it will do nothing. If the subnet scan is enabled, it will stipulate that the first ip address
		/// will be the actual subnet ip address based on the mask.
		/// e.g. the subnet ip address 10.1.1.130 with mask 255.255.255.0 will be converted into 10.1.1.0
		/// </summary>
		void Normalise()
		{
			// Protocols with every adapter or port excluded are switched off first, so that
			// Validate can return NothingToScan and the saved settings match what can actually be
			// scanned.
			if (ScanEthernet && !AreAnyEthernetAdaptersSelected())
			{
				ScanEthernet = false;
			}

			if (ScanRTU && !AreAnyComPortsSelected())
			{
				ScanRTU = false;
			}

			if (ScanEthernet && IsSubnetScanAndValid && !IsIpRangeRatherThanSubnet)
			{
				NetworkOrStartAddress = NetworkInterfaceData.GetNetworkAddress(NetworkOrStartAddress,NetmaskOrEndAddress);
			}
		}

		#endregion
		
		#region Constants/Private Fields

		/// <summary>
		/// The minimum rtu node
		/// </summary>
		public const int MinRtuNode = 1;

		/// <summary>
		/// The maximum RTU node
		/// </summary>
		public const int MaxRtuNode = 247;

		/// <summary>
		/// The maximum IP range for a network scan
		/// </summary>
		public const int MaxIpScanRange = 1024;

		/// <summary>
		/// Start rtu node to scan for
		/// </summary>
		private int _startRtuNode;

		/// <summary>
		/// End rtu node to scan for
		/// </summary>
		private int _endRtuNode;

		/// <summary>
		/// Default global settings
		/// </summary>
		private static DiscoverySettings _defaultSettings;

		/// <summary>
		/// Default settings file
		/// </summary>
		private static string _defaultsFile;

		#endregion

		/// <summary>
		/// Indicates whether Defaults have been loaded from file
		/// </summary>
		public static bool DefaultsLoadedFromFile { get; private set; }
	}
}
