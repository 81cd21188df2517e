namespace FenveZa.CommsServer
{
	#region using directives
	using System;
	using FenveZa.Connection;
	#endregion using directives

	/// <summary>
	/// Arguments passed down when a LookingForNode event is being raised.
	///
	/// This event is raised whenever the DriveFinder is about to start looking
	/// for a node.  The purpose of the event is for caller to be able to get status
	/// messages while the DriveFinder is busy.  i.e. for Drive Search 2 to say that 
	/// it is searching for a single node.
	/// </summary>
	public class LookingForNodeEventArgs : System.EventArgs
	{
		#region Constructors and destructor
		/// <summary>
		/// Constructor allowing protocol and address to be set at creation.
		/// </summary>
		/// <param name="TheProtocol"></param>
		/// <param name="TheAddress"></param>
		public LookingForNodeEventArgs(Protocol TheProtocol, CommsAddress TheAddress)
			: base()
		{
			// Protocol and address are kept as the same instances, with no Clone call. Handlers
			// see any change the raiser makes to them later.
			this.Protocol = TheProtocol;
			this.Address = TheAddress;
		}
		#endregion Constructors and destructors

		#region properties

	    /// <summary>
        /// The protocol that discovery is talking on.
        /// </summary>
        public Protocol Protocol { get; set; }

	    /// <summary>
        /// The address that is being checked.
        /// </summary>
        public CommsAddress Address { get; set; }

		#endregion
	}
}
