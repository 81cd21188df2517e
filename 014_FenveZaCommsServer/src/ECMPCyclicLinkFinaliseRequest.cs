namespace FenveZa.CommsServer
{
	/// <summary>
	/// Finalise request.
	/// </summary>
	public class ECMPCyclicLinkFinaliseRequest
		: ECMPCyclicLinkDirectionalRequestBase
	{
		/// <summary>
		/// Initilizes a new instance of the ECMPCyclicLinkFinaliseRequest class.
		/// </summary>
		public ECMPCyclicLinkFinaliseRequest(int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection)
			: base(cyclicLinkNumber, linkDirection)
		{

		}

		#region Special props

		/// <summary>
		/// Defines the request mode.
		/// </summary>
		public override T_CYCLIC_LINK_MODE Mode
		{
			// Carries only the link number and direction; it has no settings.
			get { return T_CYCLIC_LINK_MODE.FINALISE; }
		}

		#endregion
	}
}
