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
				for (int a = l[0]; a <= u[0]; a++)
				{
					byte[] nl = new byte[4];
					nl[0] = (byte)a;
					for (int b = (a == l[0]) ? l[1] : 0; b <= ((a == u[0]) ? u[1] : 255); b++)
					{
						byte[] nl2 = new byte[4];
						nl2[0] = nl[0];
						nl2[1] = (byte)b;
						for (int c = (a == l[0] && b == l[1]) ? l[2] : 0; c <= ((a == u[0] && b == u[1]) ? u[2] : 255); c++)
						{
							byte[] nl3 = new byte[4];
							nl3[0] = nl2[0];
							nl3[1] = nl2[1];
							nl3[2] = (byte)c;
							for (int d = (a == l[0] && b == l[1] && c == l[2]) ? l[3] : 0; d <= ((a == u[0] && b == u[1] && c == u[2]) ? u[3] : 255); d++)
							{
								byte[] thisIP = new byte[4];
								thisIP[0] = nl3[0];
								thisIP[1] = nl3[1];
								thisIP[2] = nl3[2];
								thisIP[3] = (byte)d;
								returnList.Add(new IPAddress(thisIP));
							}
						}
					}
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
