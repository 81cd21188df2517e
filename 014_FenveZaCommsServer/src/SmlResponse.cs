using System.Collections.Generic;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// SML response object, made up of a list of section responses.
	/// </summary>
	/// <remarks>
	/// Obtained by reading responses by ProcessResponse on the SmlCommsUser used to send an SML request.
	/// </remarks>
	public sealed class SmlResponse
	{
		/// <summary>
		/// Individual section responses.
		/// </summary>
		public List<SmlSectionResponse> Sections { get; internal set; }
	}
}
