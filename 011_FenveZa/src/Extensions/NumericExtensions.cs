/*
 * Returns integers as big-endian bytes, reversing on little-endian machines; signed values keep
 * their bit pattern, so -1 gives four 0xFF bytes.
 */
using System;
using System.Text;

namespace FenveZa.Extensions
{
	public static class NumericExtensions
	{
		public static byte[] ToBytes(this UInt32 value)
		{
			byte[] bytes = BitConverter.GetBytes(value);

			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}

			return bytes;
		}

		public static byte[] ToBytes(this Int32 value)
		{
			return ((UInt32)value).ToBytes();
		}
	}
}
