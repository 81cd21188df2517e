using FenveZa.Connection;

namespace FenveZa.CommsServer.Internal
{
	/// <summary>
	/// Holds an ECMP request ready for serialization along with the address it is to be sent to.
	/// This class is mainly used to help clients multicast a single request with multiple addresses.
	/// </summary>
	internal class RequestAndAddress
	{
		/// <summary>
		/// Specified address that serialized request will be sent to.
		/// </summary>
		public CommsAddress Address { get; }

		/// <summary>
		/// The ECMP request to be sent to serialized and sent to a single address.
		/// </summary>
		public ECMPUserRequest Request { get; }

		/// <summary>
		/// Creates a RequestAndAddress with the specified ECMP request and address.
		/// </summary>
		/// <param name="address"></param>
		/// <param name="request"></param>
		public RequestAndAddress(CommsAddress address, ECMPUserRequest request)
		{
			// One instance is made per target, so a multicast request is shared by several
			// instances.
			Address = address;
			Request = request;
		}
	}
}
