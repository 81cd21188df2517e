using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// struct to contain header option identifiers, lengths and data
	/// </summary>
	public struct HeaderOptionItem
	{
		public HeaderOptionItem(HeaderOptionIdentifier id, byte[] data)
		{
			Identifier = id;
			Data = data;
		}
		public HeaderOptionIdentifier Identifier;
		public byte[] Data;
	}
	/// <summary>
	/// implements a class of header options, each of which has an identifier and data
	/// can be enumerated (foreach) and provides access to data
	/// </summary>
	public class HeaderOptions : IEnumerable<HeaderOptionItem>
	{
		/// <summary>
		/// The total length of all header options as per wire format
		/// </summary>
		public int Length
		{
			// Counts one byte for the closing 0x00 terminator plus each option's identifier byte and
			// data length. For example, ProcessAt plus RouteToTarget gives 1 + 9 + 2 = 12. This sum
			// matches the bytes that ToBuffer writes.
			get
			{
				int l = 1; // first 0x00 terminator
				foreach (HeaderOptionItem h in _options)
				{
					l += 1 + GetDataLength(h.Identifier);
				}
				return l;
			}
		}
		/// <summary>
		///get an item
		/// </summary>
		/// <param name="identifier">the header option identifier for which we want data</param>
		/// <param name="data">outputs the data, or null if it doesn't exist</param>
		/// <returns>true if returning data, false with data=null if not</returns>
		public bool Get(HeaderOptionIdentifier identifier, out byte[] data)
		{
			foreach (HeaderOptionItem h in _options)
			{
				if (h.Identifier == identifier)
				{
					data = h.Data;
					return true;
				}
			}
			data = null;
			return false;
		}
		/// <summary>
		/// does the identifier variable exist?
		/// </summary>
		/// <param name="identifier">header option identifier we are searching for</param>
		/// <returns> true or false</returns>
		public bool Exists(HeaderOptionIdentifier identifier)
		{
			foreach (HeaderOptionItem h in _options)
			{
				if (h.Identifier == identifier)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// add a header option
		/// </summary>
		/// <param name="identifier">header option identifier</param>
		/// <param name="data">required data</param>
		/// <returns>true if added, false otherwise</returns>
		public bool Add(HeaderOptionIdentifier identifier, byte[] data)
		{
			// Terminator and Dummy are never stored, and each identifier can appear only once.
			if (identifier == HeaderOptionIdentifier.Terminator ||
			identifier == HeaderOptionIdentifier.Dummy ||
			Exists(identifier))
			{
				return false;
			}
			int length = GetDataLength(identifier);
			// Data must be exactly the fixed length for its identifier. Zero-length identifiers
			// accept null or an empty array. Unknown identifiers return -1, which fails both
			// checks, so they are rejected.
			if ((length > 0 && (data == null || data.Length != length)) ||
			(length == 0 && data != null && data.Length != 0))
			{
				return false;
			}
			_options.Add(new HeaderOptionItem(identifier, data));
			return true;
		}
		/// <summary>
		/// Get the correct data length in bytes for a particular header option
		/// </summary>
		/// <param name="identifier">header option identifier</param>
		/// <returns>number of bytes</returns>
		public static int GetDataLength(HeaderOptionIdentifier identifier)
		{
			switch (identifier)
			{
				case HeaderOptionIdentifier.Dummy: return 0;
				case HeaderOptionIdentifier.Terminator: return 0;
				case HeaderOptionIdentifier.BlackChannelHeader: return 88;
				case HeaderOptionIdentifier.ProcessAt: return 8;
				case HeaderOptionIdentifier.RouteToTarget: return 1;
				default: return -1;
			}
		}
		/// <summary>
		/// Append the header options to a buffer 
		/// </summary>
		/// <param name="buffer">packet buffer</param>
		/// <param name="offset">buffer offset (modified)</param>
		internal void ToBuffer(ref byte[] buffer, ref int offset)
		{
			foreach (HeaderOptionItem h in _options)
			{
				buffer[offset++] = (byte)h.Identifier;
				if (h.Data != null && h.Data.Length > 0)
				{
					Buffer.BlockCopy(h.Data, 0, buffer, offset, h.Data.Length); // copy in data
					offset += h.Data.Length;
				}
			}
			buffer[offset++] = (byte)(HeaderOptionIdentifier.Terminator); // add final 00 terminator
							  
		}
		/// <summary>
		/// Create a HeaderOpions from a packet buffer
		/// </summary>
		/// <param name="buffer">packet buffer</param>
		/// <param name="offset">offset into the body (modified)</param>
		/// <param name="optHeaders">HeaderOptions output</param>
		/// <returns>true or false</returns>
		internal static bool FromBuffer(ref byte[] buffer, ref int offset, out HeaderOptions optHeaders)
		{
			optHeaders = null;
			while (true)
			{
				HeaderOptionIdentifier identifier = (HeaderOptionIdentifier)(buffer[offset++]);
				if (identifier == HeaderOptionIdentifier.Terminator)
				{
					return true;
				}
				int length = GetDataLength(identifier);
				if (length < 0)
				{
					return false;
				}
				byte[] data = null;
				if (length > 0)
				{
					data = new byte[length];
					Buffer.BlockCopy(buffer, offset, data, 0, length);
					offset += length;
				}
				if (optHeaders == null)
				{
					optHeaders = new HeaderOptions();
				}
				if (!optHeaders.Add(identifier, data))
				{
					return false;
				}
			}
		}
		/// <summary>
		/// Get enumerator for foreach usage
		/// </summary>
		/// <returns>the enumerator</returns>
		public IEnumerator<HeaderOptionItem> GetEnumerator()
		{
			return _options.GetEnumerator();
		}
		/// <summary>
		/// Get enumerator
		/// </summary>
		/// <returns>the enumerator</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.
		GetEnumerator()
		{
			return _options.GetEnumerator();
		}

		private readonly List<HeaderOptionItem> _options = new List<HeaderOptionItem>();
	}
}
