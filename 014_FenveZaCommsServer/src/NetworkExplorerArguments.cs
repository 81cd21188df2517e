/*
 * Holds the settings for one network exploration: which transports to search, kept as a flag set,
 * plus argument objects for serial RTU node ranges, Ethernet interfaces and address ranges, and
 * custom explorers. The obsolete single-choice enum and the flag set are kept in step, because
 * setting either property recomputes the other's backing field through a private conversion
 * method. Each constructor picks the flag value that matches the argument objects it receives, and
 * only the parameterless one fills in default RTU and Ethernet arguments. The Ethernet and RTU
 * argument classes below apply defaults of their own.
 */
namespace FenveZa.CommsServer
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using FenveZa.Connection;

    public class NetworkExplorerArguments
    {
        /// <summary>
        /// Use T_EXPLORE_FLAGS instead.
        /// </summary>
        [Obsolete("Use T_EXPLORE_FLAGS instead.")]
        public enum T_EXPLORE
        {
            RTU,
            ETHERNET,
            BLE,
            RTU_ETHERNET,
            RTU_BLE,
            BLE_ETHERNET,
            ALL,
            CUSTOM
        }

        /// <summary>
        /// Each transport is one bit, so composites are built by OR. CUSTOM takes the sign bit
        /// 0x80000000, which needs an unchecked cast to fit a signed int. ALL ORs the three pair
        /// composites with CUSTOM, giving 0x80000007.
        /// </summary>
        [Flags]
        public enum T_EXPLORE_FLAGS
        {
            NONE          = 0x00000000,
            RTU           = 0x00000001,
            ETHERNET      = 0x00000002,
            BLE           = 0x00000004,
            CUSTOM        = unchecked((int)0x80000000),

            // Composite protocols
            RTU_ETHERNET  = RTU | ETHERNET,
            RTU_BLE       = RTU | BLE,
            BLE_ETHERNET  = BLE | ETHERNET,

            ALL           = RTU_ETHERNET | RTU_BLE | BLE_ETHERNET | CUSTOM,
        }

        #region Constructors
        /// <summary>
        /// Searches every transport. The RTU defaults cover nodes 1 to 5 with ComPorts left null.
        /// The Ethernet defaults take a snapshot of suitable interfaces at this moment.
        /// CustomArguments keeps its empty-array initializer.
        /// </summary>
        public NetworkExplorerArguments()
        {
            WhichProtocols = T_EXPLORE_FLAGS.ALL;
            //Create default sub argument setups
            RTUArguments = new NetworkExplorerRTUArguments();
            EthernetArguments = new NetworkExplorerEthernetArguments();
        }

        /// <summary>
        /// Only the RTU bit is set, and EthernetArguments stays null.
        /// </summary>
        public NetworkExplorerArguments(NetworkExplorerRTUArguments rtuArguments)
        {
            WhichProtocols = T_EXPLORE_FLAGS.RTU;
            RTUArguments = rtuArguments;
        }

        /// <summary>
        /// Only the Ethernet bit is set, and RTUArguments stays null.
        /// </summary>
        public NetworkExplorerArguments(NetworkExplorerEthernetArguments ethernetArguments)
        {
            WhichProtocols = T_EXPLORE_FLAGS.ETHERNET;
            EthernetArguments = ethernetArguments;
        }

        [Obsolete("Use NetworkExplorerArguments(NetworkExplorerRTUArguments rtuArguments, NetworkExplorerEthernetArguments ethernetArguments) instead.")]
        public NetworkExplorerArguments(T_EXPLORE onProtocol, NetworkExplorerRTUArguments rtuArguments, NetworkExplorerEthernetArguments ethernetArguments)
        {
            // Goes through the OnProtocol setter, so WhichProtocols is derived from the enum value
            // as well.
            OnProtocol = onProtocol;
            RTUArguments = rtuArguments;
            EthernetArguments = ethernetArguments;
        }

        /// <summary>
        /// Flags RTU and Ethernet together and stores both argument objects as given.
        /// </summary>
        public NetworkExplorerArguments(NetworkExplorerRTUArguments rtuArguments, NetworkExplorerEthernetArguments ethernetArguments)
        {
            WhichProtocols = T_EXPLORE_FLAGS.RTU_ETHERNET;
            RTUArguments = rtuArguments;
            EthernetArguments = ethernetArguments;
        }

        public NetworkExplorerArguments(INetworkExplorerCustomArguments customArguments)
        {
            WhichProtocols = T_EXPLORE_FLAGS.CUSTOM;
            // Wraps the single custom argument object in a one-element array, which replaces the
            // empty default.
            CustomArguments = new INetworkExplorerCustomArguments[] { customArguments };
        }
        #endregion

        /// <summary>
        /// Use WhichProtocols instead.
        /// </summary>
        [Obsolete("Use WhichProtocols instead.")]
        public T_EXPLORE OnProtocol
        {
            get
            {
                return this._onProtocol;
            }
            set
            {
                this._onProtocol = value;
                // The flags are recomputed on every set, so reading WhichProtocols afterwards
                // reflects this enum value.
                this._whichProtocols = ExploreFlagsFromExploreEnum(value);
            }
        }

        /// <summary>
        /// Uses three independent switches, each of which adds one transport bit for every enum
        /// value that includes that transport; CUSTOM is added afterwards for CUSTOM or ALL. For
        /// example, RTU_BLE gets RTU from the first switch, nothing from the second and BLE from
        /// the third, giving 0x05. ALL collects all four bits and so equals T_EXPLORE_FLAGS.ALL. A
        /// value outside the enum yields NONE.
        /// </summary>
        private T_EXPLORE_FLAGS ExploreFlagsFromExploreEnum(T_EXPLORE Protocol)
        {
            T_EXPLORE_FLAGS exploreFlags = T_EXPLORE_FLAGS.NONE;

            switch(Protocol)
            {
                case T_EXPLORE.RTU:
                case T_EXPLORE.RTU_ETHERNET:
                case T_EXPLORE.RTU_BLE:
                case T_EXPLORE.ALL:
                    exploreFlags |= T_EXPLORE_FLAGS.RTU;
                    break;
            }

            switch(Protocol)
            {
                case T_EXPLORE.ETHERNET:
                case T_EXPLORE.RTU_ETHERNET:
                case T_EXPLORE.BLE_ETHERNET:
                case T_EXPLORE.ALL:
                    exploreFlags |= T_EXPLORE_FLAGS.ETHERNET;
                    break;
            }

            switch (Protocol)
            {
                case T_EXPLORE.BLE:
                case T_EXPLORE.RTU_BLE:
                case T_EXPLORE.BLE_ETHERNET:
                case T_EXPLORE.ALL:
                    exploreFlags |= T_EXPLORE_FLAGS.BLE;
                    break;
            }

            if (Protocol == T_EXPLORE.CUSTOM || Protocol == T_EXPLORE.ALL)
            {
                exploreFlags |= T_EXPLORE_FLAGS.CUSTOM;
            }

            return exploreFlags;
        }

        /// <summary>
        /// Maps only exact flag combinations back to an enum member. Any other mix, such as RTU |
        /// CUSTOM or NONE, falls to the default and becomes int.MaxValue, which matches no named
        /// member.
        /// </summary>
        private T_EXPLORE ExploreEnumFromExploreFlags(T_EXPLORE_FLAGS ProtocolFlags)
        {
            switch(ProtocolFlags)
            {
                case T_EXPLORE_FLAGS.CUSTOM:
                    return T_EXPLORE.CUSTOM;
                case T_EXPLORE_FLAGS.RTU_ETHERNET:
                    return T_EXPLORE.RTU_ETHERNET;
                case T_EXPLORE_FLAGS.RTU_BLE:
                    return T_EXPLORE.RTU_BLE;
                case T_EXPLORE_FLAGS.BLE_ETHERNET:
                    return T_EXPLORE.BLE_ETHERNET;
                case T_EXPLORE_FLAGS.ALL:
                    return T_EXPLORE.ALL;
                case T_EXPLORE_FLAGS.RTU:
                    return T_EXPLORE.RTU;
                case T_EXPLORE_FLAGS.ETHERNET:
                    return T_EXPLORE.ETHERNET;
                case T_EXPLORE_FLAGS.BLE:
                    return T_EXPLORE.BLE;
                default:
                    // Return a value that doesn't exist in the enum.
                    return (T_EXPLORE)int.MaxValue;
            }
        }

        public T_EXPLORE_FLAGS WhichProtocols
        {
            get
            {
                    return this._whichProtocols;
            }
            set
            {
                // The backing field is stored first, and then the obsolete enum field is derived
                // from it, so OnProtocol follows every change made through this property.
                this._whichProtocols = value;
                this._onProtocol = ExploreEnumFromExploreFlags(value);
            }
        }
        public NetworkExplorerRTUArguments RTUArguments { get; set; }

        public NetworkExplorerEthernetArguments EthernetArguments { get; set; }

        /// <summary>
        /// Stored here as a plain switch; nothing in this class reads it.
        /// </summary>
        public bool SuppressNodeDiscoveredEventForDuplicates { get; set; }

        /// <summary>
        /// Defaults to an empty array rather than null, so callers can enumerate it unless they
        /// assign null themselves.
        /// </summary>
        public IEnumerable<INetworkExplorerCustomArguments> CustomArguments { get; set; } = Array.Empty<INetworkExplorerCustomArguments>();

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool IgnoreBLEDevicesWithNoSerial { get; set; } = true;

        private T_EXPLORE_FLAGS _whichProtocols;
        private T_EXPLORE _onProtocol;
    }

    public class NetworkExplorerEthernetArguments
    {
        #region Constructors
        /// <summary>
        /// Collects every interface that is Up and whose type is Ethernet, GigabitEthernet or
        /// Wireless80211, as reported at construction time. Later changes to the interfaces are not
        /// picked up, and the list can be empty. Both address properties stay null.
        /// </summary>
        public NetworkExplorerEthernetArguments()
        {
            NetworkInterfaces = new List<System.Net.NetworkInformation.NetworkInterface>();
            foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkInterface.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    if (networkInterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet
                          || networkInterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.GigabitEthernet
                          || networkInterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211)
                    {
                        NetworkInterfaces.Add(networkInterface);
                    }
                }
            }
        }
        /// <summary>
        /// Wraps the given interface in a one-element list, and null is not rejected here.
        /// </summary>
        public NetworkExplorerEthernetArguments(System.Net.NetworkInformation.NetworkInterface networkInterface)
        {
            NetworkInterfaces = new List<System.Net.NetworkInformation.NetworkInterface>(1);
            NetworkInterfaces.Add(networkInterface);
        }
        /// <summary>
        /// Stores the interface and both addresses as given, with no check that they are
        /// consistent.
        /// </summary>
        public NetworkExplorerEthernetArguments(System.Net.NetworkInformation.NetworkInterface networkInterface, IPAddress networkOrStartAddress, IPAddress subnetMaskOrEndAddress)
        {
            NetworkInterfaces = new List<System.Net.NetworkInformation.NetworkInterface>(1);
            NetworkInterfaces.Add(networkInterface);
            NetworkOrStartAddress = networkOrStartAddress;
            SubnetMaskOrEndAddress = subnetMaskOrEndAddress;
        }

        #endregion
        public List<System.Net.NetworkInformation.NetworkInterface> NetworkInterfaces { get; set; }
        public IPAddress NetworkOrStartAddress { get; set; }
        public IPAddress SubnetMaskOrEndAddress { get; set; }
    }

    public class NetworkExplorerRTUArguments
    {
        #region Constructors
        /// <summary>
        /// Defaults to the node range 1 to 5. ComPorts is not set and so stays null.
        /// </summary>
        public NetworkExplorerRTUArguments()
        {
            FromRTUNode = 1;
            ToRTUNode = 5;
        }
        #endregion
        #region Properties
        public int FromRTUNode { get; set; }
        public int ToRTUNode { get; set; }
        public List<COMPort> ComPorts { get; set; }
        #endregion
    }
}
