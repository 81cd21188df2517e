using System.Text;

namespace FenveZa.CommsServer.Internal
{
	/// <summary>
	/// Contains various helper methods for converting values to byte arrays or getting user-readable hex strings.
	/// Values are generally serialised in big-endian.
	/// </summary>
	internal static class ByteConverter
	{
		/// <summary>
		/// Builds an empty (0-length) byte array
		/// </summary>
		/// <returns></returns>
		public static byte[] GetBytes()
		{
			return new byte[0];
		}

		/// <summary>
		/// Returns a single-byte byte array
		/// </summary>
		/// <returns></returns>
		public static byte[] GetBytes(char val)
		{
			// Keeps only the low 8 bits of the char, so any non-ASCII character is truncated.
			return new byte[] {
                    (byte)val
                 };
		}

		/// <summary>
		///  Returns a 2-byte byte array starting at offset.
		/// </summary>
		/// <returns></returns>
		public static byte[] GetBytes(ushort val)
		{
			// Big-endian: 0x1234 becomes {0x12, 0x34}.
			return new byte[] {
                    (byte)(val>>8),(byte)(val&0xff)
                 };
		}

		/// <summary>
		///  Returns a 4-byte byte array starting at offset.
		/// </summary>
		/// <returns></returns>
		public static byte[] GetBytes(uint val)
		{
			return new byte[] {
                     (byte)(val>>24),(byte)(val>>16),(byte)(val>>8),(byte)(val&0xff)
                 };
		}

		/// <summary>
		///  Returns a 4-byte byte array starting at offset.
		/// </summary>
		/// <returns></returns>
		public static byte[] GetBytes(int val)
		{
			// Negative values keep their two's complement bits. For example, -1 becomes FF FF FF
			// FF.
			return GetBytes((uint)val);
		}

		/// <summary>
		///  Returns a 2-byte byte array starting at offset.
		/// </summary>
		/// <returns></returns>
		public static void GetBytes(ushort val, byte[] by, int offset)
		{
			by[offset] = (byte)(val>>8);
			by[offset+1] = (byte)(val&0xff);
		}

		/// <summary>
		///  Returns a 2-byte byte array starting at offset.
		/// </summary>
		/// <returns></returns>
		public static void GetBytes(uint val, byte[] by, int offset)
		{
			by[offset] = (byte)(val>>24);
			by[offset+1] = (byte)(val>>16);
			by[offset+2] = (byte)(val>>8);
			by[offset+3] = (byte)(val&0xff);
		}

		/// <summary>
		///  Returns a 2-byte byte array starting at offset.
		/// </summary>
		/// <returns></returns>
		public static void GetBytes(int val, byte[] by, int offset)
		{
			GetBytes((uint)val,by,offset);
		}

		/// <summary>
		///  Returns a byte array of ushorts.
		/// </summary>
		/// <returns></returns>
		public static byte[] GetBytes(ushort[] data)
		{
			byte[] by = new byte[data.Length*2];
			for(int i=0,j=0; i<data.Length; i++)
			{
				by[j++] = (byte)(data[i]>>8);
				by[j++] = (byte)(data[i]&0xff);
			}
			return by;
		}

		public static byte[] GetBytes(uint[] data)
		{
			byte[] by = new byte[data.Length*4];
			for(int i=0,j=0; i<data.Length; i++)
			{
				by[j++] = (byte)(data[i]>>24);
				by[j++] = (byte)(data[i]>>16);
				by[j++] = (byte)(data[i]>>8);
				by[j++] = (byte)(data[i]&0xff);
			}
			return by;
		}

		public static byte[] GetBytes(byte[] data, int start, int length)
		{
			byte[] by=null;
			// Returns null rather than throwing when the source is too short. The start value
			// itself is not range-checked.
			if(data.Length-start>=length)
			{
				by = new byte[length];
				int j=start;
				for(int i=0; i<length; i++)
					by[i] = data[j++];
			}
			return by;
		}

		public static byte[] GetBytes(string s, int requiredLength)
		{
			// Longer strings are cut off and shorter ones are padded with zeros. Non-ASCII
			// characters become '?'.
			var bytes = new byte[requiredLength]; // Zero-filled
			if (!string.IsNullOrEmpty(s))
			{
				byte[] src = Encoding.ASCII.GetBytes(s);
				System.Array.Copy(src, bytes, src.Length < requiredLength ? src.Length : requiredLength);
			}
			return bytes;
		}

		public static string GetHexString(ushort val)
		{
			// Each value ends with ", " so consecutive calls can be joined into a list.
			return string.Format("0x{0:X2},0x{1:X2}, ", (val >> 8), (val & 0xff));
		}

		public static string GetHexString(uint val)
		{
			return string.Format("0x{0:X2},0x{1:X2},0x{2:X2},0x{3:X2}, ", (val >> 24), (val >> 16) & 0xff, (val >> 8) & 0xff, (val & 0xff));
		}
	}
}
