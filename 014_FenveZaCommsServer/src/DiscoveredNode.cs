namespace FenveZa.CommsServer
{
	#region using directives
	using System.Net.NetworkInformation;
	using FenveZa.Connection;
	#endregion using directives

	/// <summary>
	/// This class manages a record of a discovered node.
	/// </summary>
	public class DiscoveredNode : INode
	{
	    #region Constructors and destructor
		/// <summary>
		/// Creates an instance of a DiscoveredNode with a protocol and address.
		/// </summary>
		/// <param name="TheProtocol">protocol for discovery</param>
		/// <param name="TheAddress">address for node for discovery</param>
		public DiscoveredNode(Protocol TheProtocol, CommsAddress TheAddress)
		{
			// References are stored as given. DiscoveredDrive and DiscoveredOption pass results of
			// Clone here, but other callers may share their instances. InterfaceAddress,
			// DiscoveryTypeName, DiscoveryAdapter and both identifiers keep their defaults (null
			// or 0) until set later.
			this.Protocol = TheProtocol;
			this.Address = TheAddress;
		}
	    #endregion Constructors and destructors

        #region Properties

        /// <summary>
        /// Gets/Sets the Eth address where the drive can eventually be reached,
        /// 
        /// this could be the drive itself or could be its Modbus interface, or 
        /// the serial number for a serial drive.
        /// </summary>
        public CommsAddress Address { get; set; }

        /// <summary>
        /// Get/Sets the Address that OnNetwork is responding for (null or Base to indicate 'all' )
        /// </summary>
        public CommsAddress InterfaceAddress { get; set; }

        /// <summary>
        /// Gets/Sets the protocol to be used to talk to the field device
        /// 
        /// this is from where we discovered the device.  It should be remembered
        /// if the device is an ECMP unpairable drive that it may be best to use Core
        /// i.e. make it core through interface and then use core protocol
        /// </summary>
        public Protocol Protocol { get; set; }

        /// <summary>
        /// Whether discovered via DIP
        /// </summary>
        public bool DiscoveredViaDIP { get; set; }

        /// <summary>
        /// Get the name of the discovery type sometime after discovery
        /// </summary>
        public string DiscoveryTypeName { get; internal set; }

        /// <summary>
        /// Get the physical address of the adapter the node was discovered on
        /// </summary>
        public PhysicalAddress DiscoveryAdapter { get; internal set; }

        /// <summary>
        /// Get the device type identifier sometime someone has retrieved the
        /// value from the device
        /// </summary>
        public uint DeviceTypeIdentifier { get; internal set; }

        /// <summary>
        /// Get the device identifier sometime someone has retrieved the
        /// value from the device
        /// </summary>
        public uint DeviceIdentifier { get; internal set; }

        /// <summary>
        /// Summary string for version
        /// </summary>
        [System.Obsolete("No longer available from INode. Can be obtained from FenveZa.Comms.Discovery.INetworkScanDevice (Comms Support) instead.")]
        public string VersionSummaryString
        {
            // Always returns an empty string. Any use gets an Obsolete warning at compile time.
            get { return string.Empty; }
        }

        /// <summary>
        /// This will be automatically written to the device
        /// as its automatic name (not recommended for use)
        /// </summary>
        public string NameOnNetwork { get; set; }
        #endregion
    }
}
