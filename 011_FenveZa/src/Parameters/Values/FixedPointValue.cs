using System;
using System.Globalization;

namespace FenveZa.Parameters.Values
{
	/// <summary>
	/// This structure is a lightweight data structure for representing "fixed point" values.
	/// It can be simply imagined as "long double" with its comma shifted left by several positions.
	/// This class is to be used where all the values are "fixed point" (e.b. drive parameter value).
	/// For all other cases it is better to use standard "decimal" structure, since it supports "floating point" in a native way.
	/// It is a struct, since it's expected to be widely used for large arrays consuming the memory.
	/// </summary>
	/// <remarks>
	/// Consider immutable contract.
	/// </remarks>
	public struct FixedPointValue
	{
		/// <summary>
		/// Serves as the largest allowed Dpos and also as the base-10 factor for shifting digits.
		/// </summary>
		private const int MaxPrecision = 10;

		private int _value;
		private int _dpos;
		private bool _isSigned;

		public FixedPointValue(int value)
			: this(value, 0)
		{
		}

		public FixedPointValue(int value, int dpos)
			: this(value, dpos, true)
		{
		}

		public FixedPointValue(int value, int dpos, bool isSigned)
		{
			if (dpos < 0 || dpos > MaxPrecision)
				throw new ArgumentOutOfRangeException("dpos");
			_value = value;
			_dpos = dpos;
			_isSigned = isSigned;
		}

		public int Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public int Dpos
		{
			get { return _dpos; }
			set
			{
				if (value < 0 || value > MaxPrecision)
					throw new ArgumentOutOfRangeException("dpos");
				_dpos = value;
			}
		}

		public override string ToString()
		{
			// Trailing zeros implied by Dpos are kept, and the current culture formats the text.
			// Value 1500 at Dpos 3 prints "1.500".
			return ((decimal)this).ToString();
		}

		[Obsolete("Cast to double is now deprecated. Use decimal cast instead.")]
		public static explicit operator double(FixedPointValue fpv)
		{
			double[] prec =
			{
				1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000, 10000000000, 100000000000, 1000000000000,
				10000000000000, 100000000000000, 1000000000000000
			};
			// Dpos never exceeds MaxPrecision, so the index stays inside the table.
			return fpv.Value/prec[fpv.Dpos];
		}

		public static implicit operator decimal(FixedPointValue fpv)
		{
			// Unsigned values read Value's raw 32 bits, so -1 becomes 4294967295.
			if (fpv._isSigned)
				return new decimal(unchecked((int)Math.Abs((long)fpv.Value)), 0, 0, fpv.Value < 0, (byte)fpv.Dpos);
			else
				return new decimal(fpv.Value, 0, 0, false, (byte)fpv.Dpos);
		}

		public static explicit operator FixedPointValue(decimal d)
		{
			// exclude digits after "comma"
			var bits = decimal.GetBits(d);
			// The decimal scale sits in bits 16-23 of the flags word. For example, 12.345 has
			// mantissa 12345 and scale 3, and ends as Value 12345 with Dpos 3.
			int dpos = (bits[3] & 0xFF0000) >> 16;
			// While the mantissa needs more than 32 bits, drop one fractional digit at a time
			// using banker's rounding. With no digits left to drop, the number is too large.
			while (bits[1] != 0 || bits[2] != 0)
			{
				if (dpos == 0)
				{
					throw new OverflowException("decimal is too large");
				}
				d = Math.Round(d, --dpos);
				bits = decimal.GetBits(d);
			}
			// shift to int32
			for (int i = 0; i < dpos; i++)
				d *= MaxPrecision;
			int val;
			try
			{
				val = (int)d;
			}
			catch (OverflowException)
			{
				throw new OverflowException("decimal is too large for positive Int32");
			}
			// The two-argument constructor makes the result always signed.
			return new FixedPointValue(val, dpos);
		}

		public static bool TryParse(string s, out FixedPointValue result)
		{
			return TryParse(s, NumberFormatInfo.CurrentInfo, out result);
		}

		/// <summary>
		/// Parse a string and convert it to <see cref="FixedPointValue"/>. If successful return the result and
		///  invoke <see cref="AdjustDpos(int)"/> with decimalPlaces as param.
		/// <param name="s">String to parse</param>
		/// <param name="decimalPlaces">New Dpos value. The amount of decimal parts calculated from the value of string</param>
		/// <param name="result">decimalPlaces amount of decimalparts if parsing was successful</param>
		/// </summary>
		/// <returns>If parse was successful</returns>
		public static bool TryParse(string s, int decimalPlaces, out FixedPointValue result)
		{
			return TryParse(s, NumberFormatInfo.CurrentInfo, decimalPlaces, out result);
		}

		public static bool TryParse(string s, IFormatProvider provider, out FixedPointValue result)
		{
			decimal val;
			bool parsed = decimal.TryParse(s, NumberStyles.Number, provider, out val);
			// Conversion runs even when parsing fails. val is then 0, so result is zero and the
			// parse flag alone decides the return.
			try
			{
				result = (FixedPointValue)val;
			}
			catch (ArgumentOutOfRangeException)
			{
				result = new FixedPointValue();
				return false;
			}
			catch (OverflowException)
			{
				// The default struct is an unsigned zero with Dpos 0.
				result = new FixedPointValue();
				return false;
			}
			return parsed;
		}

		/// <summary>
		/// Parse a string and convert it to <see cref="FixedPointValue"/>. If successful return the result and
		///  invoke <see cref="AdjustDpos(int)"/> with decimalPlaces as param.
		/// <param name="s">String to parse</param>
		/// <param name="provider">Parsing provider</param>
		/// <param name="decimalPlaces">New Dpos value. The amount of decimal parts calculated from the value of string</param>
		/// <param name="result">decimalPlaces amount of decimalparts if parsing was successful</param>
		/// </summary>
		/// <returns>If parse was successful</returns>
		public static bool TryParse(string s, IFormatProvider provider, int decimalPlaces, out FixedPointValue result)
		{
			decimal val;
			bool parsed = decimal.TryParse(s, NumberStyles.Number, provider, out val);

			if (decimalPlaces < 0 || decimalPlaces > 9)
			{
				result = new FixedPointValue();
				return false;
			}

			// Rounding here stops the conversion from keeping extra digits that AdjustDpos would
			// then cut by truncation instead of rounding.
			val = decimal.Round(val, decimalPlaces);
			try
			{
				result = (FixedPointValue)val;
				// Pads up to the requested places, so "1.5" with 3 places becomes Value 1500, Dpos
				// 3.
				result.AdjustDpos(decimalPlaces);
			}
			catch (OverflowException)
			{
				result = new FixedPointValue();
				return false;
			}

			return parsed;
		}

		/// <summary>
		///  Normalizes the object passed to this method against this instance.
		/// </summary>
		/// <param name="subject">Instance to normalize.</param>
		/// <returns>Normalized instance.</returns>
		public FixedPointValue Normalise(FixedPointValue subject)
		{
			return Normalise(subject, this);
		}

		/// <summary>
		///  Normalizes one of the objects passed to this method against another. No references are changed by this method.
		/// </summary>
		/// <param name="subject">Instance to normalize.</param>
		/// <param name="reference">Object to normalize against.</param>
		/// <returns>Normalized instance.</returns>
		public static FixedPointValue Normalise(FixedPointValue subject, FixedPointValue reference)
		{
			// subject is a copy and keeps its signed flag. Scaling down truncates toward zero:
			// 12345 at Dpos 3 against Dpos 1 gives 123, and against Dpos 4 gives 123450.
			int deltaDpos = reference.Dpos - subject.Dpos;
			if (deltaDpos == 0)
				return subject;

			if (deltaDpos < 0)
			{
				for (; deltaDpos++ != 0; subject.Value /= MaxPrecision);
			}
			else
			{
				for (; deltaDpos-- != 0; subject.Value *= MaxPrecision);
			}
			subject.Dpos = reference.Dpos;
			return subject;
		}

		/// <summary>
		/// This methods makes matches the value to the required DPOS by multiplying/dividing value by 10^n (10 to the power)
		/// </summary>
		/// <param name="newDpos">The required Dpos</param>
		/// <exception cref="OverflowException">Thrown when value can not be adjusted without an overflow.</exception>
		private void AdjustDpos(int newDpos)
		{
			int deltaDpos = newDpos - Dpos;

			// No adjustment needed
			if (deltaDpos == 0)
				return;

			// Shifts the _value Dpos ammount to the left, which increments in base10 (10 steps).
			if (deltaDpos < 0)
			{
				// Integer division drops digits without rounding, so 129 going from Dpos 2 to Dpos
				// 1 gives 12.
				for (; deltaDpos++ != 0; Value /= MaxPrecision) ;
			}
			 
			// Shifts the _value Dpos amount to the right, which decrements in base10 (10 steps).
			else if (deltaDpos > 0)
			{
				// If value would overflow, method throws OverflowException.
				for (; deltaDpos-- != 0; Value = checked(Value * MaxPrecision)) ;
			}

			// Set match the new DPOS with the value you just made.
			Dpos = newDpos;
		}
	}
}
