namespace FenveZa.CommsServer
{
	/// <summary>
	/// Edit request.
	/// </summary>
	public class ECMPCyclicLinkEditRequest
		: ECMPCyclicLinkDirectionalRequestBase
	{
		/// <summary>
		/// Initializes a new instance of the ECMPCyclicLinkEditRequest class.
		/// </summary>
		public ECMPCyclicLinkEditRequest(int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection)
			: base(cyclicLinkNumber, linkDirection)
		{

		}

		#region Special props

		/// <summary>
		/// Defines the request mode.
		/// </summary>
		public override T_CYCLIC_LINK_MODE Mode
		{
			// Body is just the link number and direction.
			get { return T_CYCLIC_LINK_MODE.EDIT; }
		}

		#endregion
	}
}
