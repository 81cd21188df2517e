using System.Collections.Generic;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// ECMPCompoundResponse
	/// </summary>
	public class ECMPCompoundResponse : ECMPUserResponse
	{
		/// <summary>
		/// Underlying ECMPCompoundRequest
		/// </summary>
		public ECMPCompoundRequest Request { get; set; }

		/// <summary>
		/// Responses
		/// </summary>
		public List<ECMPUserResponse> Responses { get; set; }

		/// <summary>
		/// ResponseStatusses
		/// </summary>
		public List<T_RESPONSE_STATUS> ResponseStatuses { get; set; }

		/// <summary>
		/// Constructur ECMPCompoundResponse
		/// </summary>
		/// <param name="theRequest"></param>
		public ECMPCompoundResponse(ECMPCompoundRequest theRequest)
		    : base()
		{
		    // Both lists start empty rather than null.
		    Request = theRequest;
		    Responses = new List<ECMPUserResponse>();
		    ResponseStatuses = new List<T_RESPONSE_STATUS>();
		}
	}

	/// <summary>
	/// ECMPCompoundRequest
	/// </summary>
	public class ECMPCompoundRequest : ECMPUserRequest
	{
		/// <summary>
		/// A list of ECMPUserRequests
		/// </summary>
		public List<ECMPUserRequest> Requests { get; set; }

		/// <summary>
		/// Instantiate ECMPCompoundRequest
		/// </summary>
		public ECMPCompoundRequest()
		    : base()
		{
		    // Starts as an empty list rather than null.
		    Requests = new List<ECMPUserRequest>();
		}
	}
}
