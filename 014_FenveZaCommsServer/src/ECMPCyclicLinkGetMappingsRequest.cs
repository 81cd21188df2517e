using System.Collections.Generic;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// Request for all mappings.
	/// </summary>
	public class ECMPCyclicLinkGetMappingsRequest
		: ECMPCyclicLinkDirectionalRequestBase
	{

		/// <summary>
		/// Initialises an instance of the ECMPCyclicLinkGetMappingsRequest class.
		/// </summary>
		public ECMPCyclicLinkGetMappingsRequest(int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection) 
			: base(cyclicLinkNumber, linkDirection)
		{
		}

		#region Special props
		/// <summary>
		/// Defines the request mode.
		/// </summary>
		public override T_CYCLIC_LINK_MODE Mode
		{
			get { return T_CYCLIC_LINK_MODE.GET_MAPPINGS; }
		}

		/// <summary>
		/// Appends one byte each for MaxMappings and StartOffset; values above 255 are truncated.
		/// </summary>
		internal override byte[] ToBytes()
		{
			List<byte> data = new List<byte>();

			data.AddRange(base.ToBytes());

			data.Add((byte)MaxMappings);
			data.Add((byte)StartOffset);

			return data.ToArray();
		}
		public int MaxMappings { get; set; }
		public int StartOffset { get; set; }

		#endregion

	}
}
