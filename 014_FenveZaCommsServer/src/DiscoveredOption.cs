namespace FenveZa.CommsServer
{
	#region using directives
	using FenveZa.Connection;
	#endregion using directives

	/// <summary>
	/// This class manages a record of a discovered option adapter, including
	/// which slot it is fitted in and what type of option adapter it is.
	/// </summary>
	public class DiscoveredOption : DiscoveredNode,
									IOptionNode
	{
		#region Constructors and destructor
		/// <summary>
		/// Creates an instance of a DiscoveredOption with a protocol and address.
		/// </summary>
		/// <param name="TheProtocol">protocol for discovery</param>
		/// <param name="TheAddress">address for node for discovery</param>
		/// <param name="TheSlotID">slot numbe</param>
		/// <param name="TheOptionID">option ID</param>
		public DiscoveredOption(Protocol TheProtocol, CommsAddress TheAddress, int TheSlotID, int TheOptionID)
			: base((Protocol)TheProtocol.Clone(), (CommsAddress)TheAddress.Clone())
		{
			// SlotID and OptionID are stored without range checks. As with DiscoveredDrive, the
			// base gets Clone results rather than the caller's instances.
			this.SlotID = TheSlotID;
			this.OptionID = TheOptionID;
		}
	    #endregion Constructors and destructors

        #region Properties

        /// <summary>
        /// The slot ID value.
        /// </summary>
        public int SlotID { get; set; }

	    /// <summary>
	    /// OptionID
	    /// </summary>
	    public int OptionID { get; set; }

	    #endregion
	}
}
