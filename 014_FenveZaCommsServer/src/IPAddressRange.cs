namespace FenveZa.CommsServer
{
	#region using directives
	using System;
	using System.Collections.Generic;
	using System.Net;
	#endregion using directives

	/// <summary>
	/// Represents a range of IP addresses
	/// </summary>
	public class IPAddressRange
	{
		#region Constructors and destructor
		/// <summary>
		/// Constructor taking upper and lower bounds
		/// </summary>
		/// <param name="lower">Lower bound of the range</param>
		/// <param name="upper">Upper bound of the range</param>
		public IPAddressRange(IPAddress lower, IPAddress upper)
		{
			_lower = lower;
			_upper = upper;
		}

		/// <summary>
		/// Constructor of only one address
		/// </summary>
		/// <param name="singleAddress">The single address for this range</param>
		public IPAddressRange(IPAddress singleAddress)
		{
			if (singleAddress == null)
			{
				throw new System.Exception("IPAddressRange constructor: Why would you ask for a range of nothing?");
			}
			_lower = singleAddress;
			_upper = singleAddress;
		}
		#endregion Constructors and destructors

		#region properties
		/// <summary>
		/// Returns the IP addresses in this range as a list.
		/// 
		/// NB Maybe this should be improved with a yield to not return quite so
		/// much data if we are asking about something like 224.0.0.0 to 239.255.255.255
		/// </summary>
		public List<IPAddress> Addresses
		{
			get
			{
				// The whole list is built on every read. For the multicast range that is
				// 268,435,456 addresses.
				List<IPAddress> returnList = new List<IPAddress>();

				// get the bytes in order
				byte[] l = _lower.GetAddressBytes();
				byte[] u = _upper.GetAddressBytes();
				// Both bounds must have the same byte length. A mismatch throws when the list is
				// read, not when the range is built.
				if (l.Length != u.Length)
				{
					// what on earth is going on
					throw new Exception("Address formats are inconsisted within IPAddressRange##" + this.ToString());
				}
				// Only the first four bytes are used, so an IPv6 range lists IPv4 addresses. The bounds
				// are read as big-endian numbers and every value from lower to upper is listed in
				// ascending order; a lower bound above the upper gives an empty list. The ulong counter
				// cannot wrap after 255.255.255.255.
				uint lo = (uint)l[0] << 24 | (uint)l[1] << 16 | (uint)l[2] << 8 | l[3];
				uint hi = (uint)u[0] << 24 | (uint)u[1] << 16 | (uint)u[2] << 8 | u[3];
				for (ulong v = lo; v <= hi; v++)
				{
					returnList.Add(new IPAddress(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }));
				}
				return returnList;
			}
		}
		#endregion properties

		#region private fields

		private readonly IPAddress _lower;
		private readonly IPAddress _upper;
		#endregion
	}
}
