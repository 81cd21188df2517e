/*
 * Clamps a value in place through a ref receiver, one overload per numeric type, with the upper
 * bound passed before the lower. The max test runs first, so when max is below min a high value
 * gets max and a low one gets min: value 10, max 5, min 8 gives 5, while value 3 gives 8.
 */
using System;

namespace FenveZa.Extensions
{
	public static class MathsExtensions
	{
		/// <summary>
		/// Works only on a variable, field or array element, since the receiver is passed by ref.
		/// </summary>
		public static void Clamp(this ref ulong value, ulong max, ulong min)
		{
			if (value > max) value = max;
			else if (value < min) value = min;
		}

		public static void Clamp(this ref uint value, uint max, uint min)
		{
			if (value > max) value = max;
			else if (value < min) value = min;
		}

		public static void Clamp(this ref ushort value, ushort max, ushort min)
		{
			if (value > max) value = max;
			else if (value < min) value = min;
		}

		/// <summary>
		/// A NaN fails both comparisons and is left unchanged; the double overload behaves the
		/// same.
		/// </summary>
		public static void Clamp(this ref float value, float max, float min)
		{
			if (value > max) value = max;
			else if (value < min) value = min;
		}

		public static void Clamp(this ref SByte value, SByte max, SByte min)
		{
			if (value > max) value = max;
			else if (value < min) value = min;
		}

		public static void Clamp(this ref long value, long max, long min)
		{
			if (value > max) value = max;
			else if (value < min) value = min;
		}

		public static void Clamp(this ref int value, int max, int min)
		{
			if (value > max) value = max;
			else if (value < min) value = min;
		}

		public static void Clamp(this ref short value, short max, short min)
		{
			if (value > max) value = max;
			else if (value < min) value = min;
		}

		public static void Clamp(this ref double value, double max, double min)
		{
			if (value > max) value = max;
			else if (value < min) value = min;
		}

		public static void Clamp(this ref decimal value, decimal max, decimal min)
		{
			if (value > max) value = max;
			else if (value < min) value = min;
		}

		public static void Clamp(this ref byte value, byte max, byte min)
		{
			if (value > max) value = max;
			else if (value < min) value = min;
		}
	}
}
