using System.Collections.Generic;
using FenveZa.CommsServer.Internal;
using FenveZa.Connection;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// Small machine format grouping.
	/// </summary>
	public sealed class SmlSection
	{
		/// <summary>
		/// Requests in this section.
		/// </summary>
		public IEnumerable<KeyValuePair<CommsAddress, ECMPUserRequest>> Requests
		{
			get
			{
				return RequestList;
			}
		}

		/// <summary>
		/// Add a request to this section.
		/// </summary>
		/// <param name="address"></param>
		/// <param name="request"></param>
		/// <returns></returns>
		internal T_STATUS AddRequest(CommsAddress address, ECMPUserRequest request)
		{
			// Limit of MaximumRequestsPerSection (50) per section; over that the request is
			// refused rather than spilled into another section.
			if (RequestList.Count >= SmlCommsUser.MaximumRequestsPerSection) return T_STATUS.FAILED;

			// No validation here - just add it to the SML
			RequestList.Add(new KeyValuePair<CommsAddress, ECMPUserRequest>(address, request));

			return T_STATUS.OK;
		}

		/// <summary>
		/// Generate an SML request frame to write to the disk.
		/// </summary>
		/// <returns>SML request frame.</returns>
		internal byte[] ToBytes(ECMPTxRxLayer engine)
		{
			int requestCount = RequestList.Count;

			var m = new ByteArrayMerger();

			// The request count is 2 bytes with no stated byte order, unlike the big-endian fields
			// around it.
			m.Add(ByteConverter.GetBytes((ushort)requestCount));

			for (int idx = 0; idx < requestCount; ++idx)
			{
				var req = RequestList[idx];
				var address = req.Key;
				var request = MessageQueue.ConstructMessage(req.Value);

				// Get the message bytes.
				byte[] requestBytes = engine.GetEcmpMessage(address, request, null);

				var requestHeader = new byte[6];
				// The index goes into one byte and is paired with a check byte (index XOR 0x55).
				// FromBytes rejects a request whose pair does not match. Indexes above 255 wrap,
				// but the 50-request limit keeps them in range.
				requestHeader[0] = (byte)idx;
				requestHeader[1] = (byte)(idx ^ 0x55);
				requestHeader[2] = 0; // Reserved
				requestHeader[3] = 0; // Reserved

				int headerIdx = 4;
				// The message length goes into 2 bytes, so a message must be under 32768 bytes to
				// store correctly.
				ByteManipulators.ToBigEndianBytesINT16(requestHeader, ref headerIdx, requestBytes.Length);

				//
				// Add this request to the list.
				//
				m.Add(requestHeader);
				m.Add(requestBytes);
			}

			return m.Bytes;
		}

		internal static SmlSection FromBytes(byte[] b, ref int from)
		{
			var sec = new SmlSection();

			// Two bytes are needed for the request count.
			if ((from < 0) || (from > b.Length - 2)) return null;

			ushort requestCount = ByteManipulators.FromBigEndianBytesUINT16(b, ref from);

			for (int i = 0; i < requestCount; ++i)
			{
				// Each request starts with a 6-byte header: index, check byte, two reserved bytes
				// and the length.
				if (from > b.Length - 6) return null;

				byte idx = b[from++];
				byte verif = b[from++];
				if (verif != (idx ^ 0x55)) return null;

				// Reserved / padding bytes.
				ushort res = ByteManipulators.FromBigEndianBytesUINT16(b, ref from);
				if (res != 0) return null;

				int requestLength = ByteManipulators.FromBigEndianBytesUINT16(b, ref from);
				// The declared length must fit in what remains, so requestEnd can never run past
				// the buffer.
				if (requestLength > b.Length - from) return null;
				int requestEnd = from + requestLength;

				// ---

				CommsAddress address;

				// Check addressing.
				if (from >= requestEnd) return null;
				var addressScheme = (T_ADDRESSING_SCHEME)b[from++];
				if (addressScheme == T_ADDRESSING_SCHEME.INTERCEPT)
				{
					// This gets added as intercept anyway, so no sense reading it out here.
					address = CommsAddress.CreateRTUAddress(1);
				}
				else if (addressScheme == T_ADDRESSING_SCHEME.DEFAULT_ROUTE)
				{
					if (from >= requestEnd) return null;
					address = CommsAddress.CreateRTUAddress(1, b[from++]);
				}
				else
				{
					return null;
				}

				if (from >= requestEnd) return null;
				addressScheme = (T_ADDRESSING_SCHEME)b[from++];

				if (addressScheme == T_ADDRESSING_SCHEME.DEFAULT_ROUTE)
				{
					// Take the default route
					++from;
				}
				else if (addressScheme != T_ADDRESSING_SCHEME.INTERCEPT)
				{
					return null;
				}

				// Padding.
				from += 3;

				// The message ID and the reserved byte must both lie inside the request.
				if (from > requestEnd - 2) return null;

				// ---

				ECMPMessageRequestBase.T_MESSAGE_ID msgId = (ECMPMessageRequestBase.T_MESSAGE_ID)b[from++];
				// This byte is a reserved byte.
				if (b[from++] != 0x00) return null;

				var req = ECMPMessageRequestBase.UserRequestFromBytes(msgId, b, ref from);
				if (req != null)
				{
					// A request that decodes to null is left out silently, so the loaded section
					// may hold fewer requests than the count.
					sec.AddRequest(address, req);
				}

				// Jumping to requestEnd keeps the parse aligned however much the request decoder
				// consumed.
				from = requestEnd;
			}

			return sec;
		}

		internal List<KeyValuePair<CommsAddress, ECMPUserRequest>> RequestList =
			new List<KeyValuePair<CommsAddress, ECMPUserRequest>>();
	}
}
