namespace FenveZa.CommsServer
{
	/// <summary>
	/// Delete request.
	/// </summary>
	public class ECMPCyclicLinkDeleteRequest
		: ECMPCyclicLinkDirectionalRequestBase
	{
		/// <summary>
		/// Carries only the link number and direction; no attributes.
		/// </summary>
		public ECMPCyclicLinkDeleteRequest(int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection)
			: base(cyclicLinkNumber, linkDirection)
		{

		}

		#region Special props

		/// <summary>
		/// Defines the request mode.
		/// </summary>
		public override T_CYCLIC_LINK_MODE Mode
		{
			// Serialised entirely by the directional base.
			get { return T_CYCLIC_LINK_MODE.DELETE; }
		}

		#endregion

	}
}
