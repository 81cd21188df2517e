namespace FenveZa.CommsServer
{
	/// <summary>
	/// Exist request.
	/// </summary>
	public class ECMPCyclicLinkExistRequest
		: ECMPCyclicLinkDirectionalRequestBase
	{
		/// <summary>
		/// Asks whether the given link exists; nothing follows the direction byte.
		/// </summary>
		public ECMPCyclicLinkExistRequest(int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection)
			: base(cyclicLinkNumber, linkDirection)
		{

		}

		#region Special props

		/// <summary>
		/// Defines the request mode.
		/// </summary>
		public override T_CYCLIC_LINK_MODE Mode
		{
			get { return T_CYCLIC_LINK_MODE.EXIST; }
		}

		#endregion

	}
}
