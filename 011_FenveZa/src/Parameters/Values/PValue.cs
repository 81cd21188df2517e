/*
 * Holds a parameter reading as a decimal with a decimal-place count, a status and a source data
 * type, and converts it to and from integers, fixed-point form, wire bytes and display text. Most
 * constructors normalise their input into a decimal whose scale equals the stored precision and
 * whose mantissa fits in 64 bits, so the fixed-point accessors can read the mantissa straight from
 * the decimal's bits. Equality, ordering and hashing use only the numeric value, while status
 * travels alongside and is tested through StatusOk. FromBytes and FromBytesWithDpAndUnits walk a
 * byte array through a shared ref offset, and the ToString overloads unpack the value into date,
 * time, address, version or binary text chosen by a display format or a reference parameter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Linq;
using FenveZa.Common.Utils.EndianExtensions;
using FenveZa.Strings;

namespace FenveZa.Parameters.Values
{
    /// <summary>
    /// ParameterValueConverter is attached here so TypeDescriptor-based code can turn strings and
    /// numbers into a PValue and back.
    /// </summary>
    [TypeConverter(typeof(ParameterValueConverter))]
    [System.Diagnostics.DebuggerDisplay("PValue={_v} (Status={_status}, DataType={_dataType})")]
    public struct PValue : IComparable<PValue>, IEquatable<PValue>
    {
        #region Properties and private members

        /// <summary>
        /// The number itself; the normalising constructors keep its scale equal to _precision and
        /// its 96-bit mantissa within 64 bits.
        /// </summary>
        private readonly decimal _v;
        /// <summary>
        /// Number of decimal places, 0 to MaxPrecision wherever a constructor checks it.
        /// </summary>
        private readonly int _precision;
        /// <summary>
        /// Not readonly because the Status setter is used by the FromBytes object initialisers;
        /// PValue is a struct, so setting it changes only that copy.
        /// </summary>
        private ValueStatus _status;
        private readonly ValueDataType _dataType;
        /// <summary>
        /// Upper limit on decimal places for the precision-checked constructors; PValue(decimal)
        /// rounds anything finer to this many places.
        /// </summary>
        private const int MaxPrecision = 10;

        public decimal Value
        {
            get { return _v; }
        }

        public ValueDataType DataType
        {
            get { return _dataType; }
        }

        public int Precision
        {
            get { return _precision; }
        }

        /// <summary>
        /// Returns the numeric value with the decimal place removed.
        /// e.g. 1.2345 would return 12345.
        /// </summary>
        public long FixedPointValue
        {
            get
            {
                // GetBits returns the low, middle and high 32-bit words of the unsigned mantissa
                // plus a flags word. The scale is ignored, which is what drops the decimal point,
                // so 1.2345 (mantissa 12345, scale 4) gives 12345.
                int[] parts = decimal.GetBits(_v);

                // A nonzero high word means the mantissa needs more than 64 bits, and a set top
                // bit in the middle word of a non-negative value cannot fit a positive long.
                if ((parts[2] != 0) || ((parts[1] & 0x80000000) != 0 && (_v >= 0)))
                {
                    // decimal is too large for a 64-bit number
                    throw new OverflowException("Value is too large to be represented as a fixed point long value.");
                }
                // The mantissa has no sign, so it is restored by multiplying by -1: -1.5 has
                // mantissa 15 and yields -15.
                var negative = (_v < 0) ? -1 : 1;
                return ((long)((ulong)parts[1] << 32 | (uint)parts[0])) * negative;
            }
        }

        /// <summary>
        /// Returns the numeric value with the decimal place removed.
        /// e.g. 1.2345 would return 12345.
        /// </summary>
        public ulong UnsignedFixedPointValue
        {
            get
            {
                int[] parts = decimal.GetBits(_v);

                // Only the high word is checked, since any 64-bit mantissa fits a ulong; the sign
                // is not applied, so -1.5 yields 15.
                if (parts[2] != 0)
                {
                    // decimal is too large for a 64-bit number
                    throw new OverflowException("Value is too large to be represented as a fixed point ulong value.");
                }
                return ((ulong)parts[1] << 32 | (uint)parts[0]);
            }
        }

        public ValueStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// True for Ok, OkClamped and OkConverted; every other status, including Unknown and
        /// FailTimeout, gives false.
        /// </summary>
        public bool StatusOk => IsValueStatusOk(_status);

        public static bool IsValueStatusOk(ValueStatus status)
        {
            switch (status)
            {
                case ValueStatus.Ok:
                case ValueStatus.OkClamped:
                case ValueStatus.OkConverted:
                    return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Adds a decimal to the internal value of the PValue.
        /// </summary>
        public static PValue Add(PValue value, decimal d)
        {
            // The decimal sum becomes a PValue through the implicit decimal conversion and then
            // goes through PValue(PValue, int), which rescales it to the original precision by
            // truncation. So 1.5 (precision 1) plus 0.27 is 1.77, mantissa 177, divided down to
            // 17, giving 1.7 with status Ok and DataType Number.
            return new PValue(value.Value + d, value._precision);
        }

        /// <summary>
        /// Subtracts a decimal from the internal value of the PValue.
        /// </summary>
        public static PValue Subtract(PValue value, decimal d)
        {
            // Same path as Add, so 2.0 at precision 1 minus 0.05 gives 1.95, which truncates to
            // 1.9.
            return new PValue(value.Value - d, value._precision);
        }

        /// <summary>
        /// Inits an unknown parameter value.
        /// </summary>
        /// <returns></returns>
        public static PValue CreateUnknownPValue()
        {
            // Returns the shared Unknown value by copy, so changing the Status of the result
            // leaves Unknown untouched.
            return Unknown;
        }

        /// <summary>
        /// Pvalue that represents unknown values.
        /// </summary>
        public static readonly PValue Unknown = new PValue(ValueStatus.Unknown);
        /// <summary>
        /// Pvalue that represents a timeout.
        /// </summary>
        public static readonly PValue Timeout = new PValue(ValueStatus.FailTimeout);

        /// <summary>
        /// Reads value as a raw fixed-point register: dpos is the decimal-place count and, when
        /// signed, the bits are taken as two's complement. For example 0xFFFFFF85 with dpos 2 and
        /// signed true is -123, giving -1.23. The result goes through PValue(decimal), so DataType
        /// is Number.
        /// </summary>
        public static PValue FromFixedPoint(uint value, int dpos, bool signed)
        {
            int tempValue = (int)value;

            // Math.Abs throws on int.MinValue, so that value is passed unchanged; as the low word
            // its bits read as 2147483648, which with the sign flag gives -2147483648. When
            // unsigned, the low word keeps the original bits, so 0xFFFFFFFF stays 4294967295.
            return
                new PValue(new decimal(signed && tempValue != int.MinValue ? Math.Abs(tempValue) : tempValue, 0, 0,
                    signed && tempValue < 0, (byte)dpos));
        }

        public static PValue FromFixedPoint(ulong value, int dpos, bool signed)
        {
            long v = (long)value;
            // Same scheme on 64 bits, with the magnitude split into low and middle words;
            // long.MinValue skips Math.Abs, which would throw, and its bit pattern already equals
            // the magnitude 2^63.
            long abs = signed && v != long.MinValue ? Math.Abs(v) : v;
            return
                new PValue(new decimal((int)(abs & uint.MaxValue), (int)(abs >> 32), 0, signed && v < 0, (byte)dpos));
        }

        public static PValue FromFixedPoint(ushort value, int dpos, bool signed)
        {
            // Shifting left and then arithmetically right by 16 sign-extends the 16-bit pattern,
            // so 0xFFFF becomes -1 when signed and stays 65535 otherwise.
            int v = signed ? value << 16 >> 16 : value;
            return new PValue(new decimal(signed ? Math.Abs(v) : v, 0, 0, signed && v < 0, (byte)dpos));
        }

        /// <summary>
        /// Holds only a status: value 0, precision 0 and DataType Number. Unknown and Timeout are
        /// built this way, so by value they equal Zero.
        /// </summary>
        public PValue(ValueStatus status)
            : this()
        {
            this._v = 0;
            this._precision = 0;
            this._status = status;
            this._dataType = ValueDataType.Number;
        }

        /// <summary>
        /// Copies value, precision and data type unchanged and replaces only the status.
        /// </summary>
        public PValue(PValue value, ValueStatus status)
            : this()
        {
            this._v = value.Value;
            this._precision = value.Precision;
            this._dataType = value.DataType;
            this._status = status;
        }

        /// <summary>
        /// Takes precision from the decimal's scale, which sits in bits 16 to 23 of the flags word.
        /// It then rounds to at most MaxPrecision places, and if the mantissa still needs the high
        /// word it drops one more place per round until it fits in 64 bits.
        /// </summary>
        public PValue(decimal value)
            : this()
        {
            _v = value;
            _dataType = ValueDataType.Number;
            this._status = ValueStatus.Ok;
            byte precision;
            int[] parts = decimal.GetBits(value);
            precision = (byte)((parts[3] >> 16) & 0xff);

            // For example 0.123456789012 (scale 12) is rounded to 0.1234567890, and precision
            // becomes 10.
            if (precision > MaxPrecision)
            {
                this._v = decimal.Round(value, MaxPrecision);
                parts = decimal.GetBits(this._v);
                precision = MaxPrecision;
            }

            if (parts[2] > 0) // can only handle 64-bit values
            {
                // Example: 12345678901234567890.7 has mantissa 123456789012345678907, which is
                // over 2^64, so one round to 0 places gives 12345678901234567891, which fits. A
                // value that still overflows at precision 0 throws.
                while ((precision > 0) && (parts[2] > 0))
                {
                    this._v = decimal.Round(this._v, --precision);
                    parts = decimal.GetBits(this._v);
                }
                if (parts[2] > 0)
                {
                    throw new ArgumentOutOfRangeException("value", "PValue only accepts decimal values that fit into 64-bits");
                }
            }
            this._precision = precision;
        }

        public PValue(double value, int precision) : this(value, precision, ValueDataType.Double)
        {
        }

        /// <summary>
        /// The value is scaled by 10 per decimal place while still a double, rounded to a whole
        /// number, and the decimal is built from that integer with the precision as its scale, so
        /// it carries exactly that many places. For example 1.25 at precision 1 becomes 12.5,
        /// rounds to 13 and gives 1.3, and -1.25 gives -1.3.
        /// </summary>
        public PValue(double value, int precision, ValueDataType datatype)
            : this()
        {
            if (precision < 0 || precision > MaxPrecision)
            {
                throw new ArgumentOutOfRangeException("precision");
            }
            // To eliminate rounding errors, multiply by precision*10 BEFORE conversion to decimal
            int iv;

            // The scaled result must fit an Int32, or Convert.ToInt32 throws; so 3000000.0 at
            // precision 3 (3e9) is rejected with the OverflowException below.
            try
            {
                double doubleVal = value;
                for (int i = 0; i < precision; i++)
                    doubleVal *= 10;
                // doubleVal is already scaled, so it is rounded to a whole number here, with
                // midpoints rounded away from zero.
                iv = Convert.ToInt32(
                    Math.Round(doubleVal, MidpointRounding.AwayFromZero));
            }
            catch (OverflowException)
            {
                throw new OverflowException("value to large for PValue");
            }

            // The decimal constructor takes a magnitude plus a sign flag, hence -iv for negatives.
            _v = iv < 0
                ? new decimal(-iv, 0, 0, true, (byte)precision)
                : new decimal(iv, 0, 0, false, (byte)precision);

            _precision = precision;
            _dataType = datatype;
            _status = ValueStatus.Ok;
        }

        /// <summary>
        /// The FixedPointValue's Value is used as the integer mantissa and its Dpos as the scale,
        /// so Value 1234 with Dpos 2 gives 12.34.
        /// </summary>
        public PValue(FixedPointValue value)
            : this()
        {
            _precision = value.Dpos;
            _v = value.Value < 0
                 ? new decimal(-value.Value, 0, 0, true, (byte)value.Dpos)
                 : new decimal(value.Value, 0, 0, false, (byte)_precision);
            _dataType = ValueDataType.Number;
            _status = ValueStatus.Ok;
        }

        /// <summary>
        /// Same as the previous constructor, but keeps the given data type instead of Number.
        /// </summary>
        public PValue(FixedPointValue value, ValueDataType dataType)
            : this()
        {
            _precision = value.Dpos;
            _v = value.Value < 0
                 ? new decimal(-value.Value, 0, 0, true, (byte)value.Dpos)
                 : new decimal(value.Value, 0, 0, false, (byte)_precision);
            _dataType = dataType;
            _status = ValueStatus.Ok;
        }

        /// <summary>
        /// Rescales by working on the absolute fixed-point mantissa: one multiply by 10 per added
        /// place, and one integer division per removed place, which truncates. So 1.239 to
        /// precision 2 turns 1239 into 123, giving 1.23, and -1.239 gives -1.23. The sign comes
        /// from the double conversion, while status and data type are copied.
        /// </summary>
        public PValue(PValue value, int precision)
            : this()
        {
            if (precision < 0 || precision > MaxPrecision)
            {
                throw new ArgumentOutOfRangeException("precision");
            }
            // With the same precision the decimal is copied directly, without going through
            // FixedPointValue and its 64-bit check.
            if (value.Precision == precision)
            {
                _v = value.Value;
            }
            else
            {
                long v = Math.Abs(value.FixedPointValue);
                if (value.Precision < precision)
                {
                    for (int i = value.Precision; i < precision; i++)
                        v *= 10;
                }
                else if (value.Precision > precision)
                {
                    for (int i = value.Precision; i > precision; i--)
                        v /= 10;
                }
                // The low and middle words come from the 64-bit magnitude; the int casts keep the
                // bit patterns.
                _v = new decimal((int)v, (int)(v >> 32), 0, (double)value < 0, (byte)precision);
            }
            _status = value.Status;
            _dataType = value.DataType;
            _precision = precision;
        }

        /// <summary>
        /// Built by the int constructor, so Zero has DataType Int32 and status Ok.
        /// </summary>
        public static readonly PValue Zero = new PValue(0);

        /// <summary>
        /// Stores the integer exactly, with precision 0 and DataType Int32.
        /// </summary>
        public PValue(int value)
            : this()
        {
            _v = value;
            _precision = 0;
            _status = ValueStatus.Ok;
            _dataType = ValueDataType.Int32;
        }

        public PValue(int value, int precision): this(value, precision, ValueStatus.Ok)
        {
        }

        /// <summary>
        /// Uses value as a fixed-point mantissa, not as the number itself: PValue(123, 2) is 1.23
        /// and PValue(-5, 1) is -0.5.
        /// </summary>
        public PValue(int value, int precision, ValueStatus status): this()
        {
            if (precision < 0 || precision > MaxPrecision)
            {
                throw new ArgumentOutOfRangeException("precision");
            }
            _v = value < 0
                 ? new decimal(-value, 0, 0, true, (byte)precision)
                 : new decimal(value, 0, 0, false, (byte)precision);

            _precision = precision;
            _status = status;
            _dataType = ValueDataType.Int32;
        }

        /// <summary>
        /// Same scaling as the public int constructor but with a chosen data type, which lets
        /// FromBytesWithDpAndUnits keep the Int16, UInt16 and Int32 tags for values it reads.
        /// </summary>
        internal PValue(int value, int precision, ValueDataType dataType, ValueStatus status = ValueStatus.Ok): this()
        {
            if (precision < 0 || precision > MaxPrecision)
            {
                throw new ArgumentOutOfRangeException("precision");
            }
            _v = value < 0
                 ? new decimal(-value, 0, 0, true, (byte)precision)
                 : new decimal(value, 0, 0, false, (byte)precision);

            _precision = precision;
            _status = status;
            _dataType = dataType;
        }

        /// <summary>
        /// Casting to int keeps the bit pattern and the decimal constructor reads the low word as
        /// unsigned, so 4000000000 is preserved; precision again sets the scale.
        /// </summary>
        public PValue(uint value, int precision = 0, ValueStatus status = ValueStatus.Ok): this()
        {
            _v = new decimal((int)value, 0, 0, false, (byte)precision);
            _precision = precision;
            _status = status;
            _dataType = ValueDataType.UInt32;
        }

        /// <summary>
        /// Same as the public uint constructor, but with a chosen data type.
        /// </summary>
        internal PValue(uint value, int precision, ValueDataType dataType, ValueStatus status = ValueStatus.Ok): this()
        {
            _v = new decimal((int)value, 0, 0, false, (byte)precision);
            _precision = precision;
            _status = status;
            _dataType = dataType;
        }

        public PValue(long value, int precision): this(value, precision, ValueStatus.Ok)
        {
        }

        /// <summary>
        /// Negates to a magnitude and splits it into low and middle 32-bit words. For example
        /// 5000000000 becomes low 705032704 and middle 1, and precision 3 makes that 5000000.000.
        /// </summary>
        public PValue(long value, int precision = 0, ValueStatus status = ValueStatus.Ok): this()
        {
            if (precision < 0 || precision > MaxPrecision)
            {
                throw new ArgumentOutOfRangeException("precision");
            }
            bool negative = false;
            if (value < 0)
            {
                negative = true;
                value = -value;
            }

            _v = new decimal((int)(value & uint.MaxValue), (int)(value >> 32), 0, negative, (byte)precision);
            _precision = precision;
            _status = status;
            _dataType = ValueDataType.Int64;
        }

        /// <summary>
        /// Same split as the long constructor without a sign, so the full ulong range can be held.
        /// </summary>
        public PValue(ulong value, int precision = 0, ValueStatus status = ValueStatus.Ok): this()
        {
            if (precision < 0 || precision > MaxPrecision)
            {
                throw new ArgumentOutOfRangeException("precision");
            }

            _v = new decimal((int)(value & uint.MaxValue), (int)(value >> 32), 0, false, (byte)precision);
            _precision = precision;
            _status = status;

            _dataType = ValueDataType.UInt64;
        }

        /// <summary>
        /// Stores 1 or 0 with DataType Boolean; the implicit bool operator gives DataType Number
        /// instead.
        /// </summary>
        public PValue(bool value)
            : this()
        {
            _v = value ? 1 : 0;
            _precision = 0;
            _status = ValueStatus.Ok;
            _dataType = ValueDataType.Boolean;
        }

        /// <summary>
        /// Each small-integer constructor stores the value exactly at precision 0 and records its
        /// own DataType, which drives ToBytes and the Binary and LeadZeroPad display formats.
        /// </summary>
        public PValue(sbyte value)
            : this()
        {
            _v = value;
            _precision = 0;
            _status = ValueStatus.Ok;
            _dataType = ValueDataType.Int8;
        }

        public PValue(byte value)
            : this()
        {
            _v = value;
            _precision = 0;
            _status = ValueStatus.Ok;
            _dataType = ValueDataType.UInt8;
        }

        public PValue(short value)
            : this()
        {
            _v = value;
            _precision = 0;
            _status = ValueStatus.Ok;
            _dataType = ValueDataType.Int16;
        }

        public PValue(ushort value)
            : this()
        {
            _v = value;
            _precision = 0;
            _status = ValueStatus.Ok;
            _dataType = ValueDataType.UInt16;
        }

        /// <summary>
        /// Takes the enum's numeric Value at precision 0 and tags it as Number.
        /// </summary>
        public PValue(IEnum value)
            : this()
        {
            _v = value.Value;
            _precision = 0;
            _status = ValueStatus.Ok;
            _dataType = ValueDataType.Number;
        }

        /// <summary>
        /// Keeps the decimal as given, with no rounding or 64-bit check, and reads precision from
        /// its scale; 1.50m gives precision 2.
        /// </summary>
        public PValue(decimal value, ValueStatus status)
            : this()
        {
            _v = value;
            _status = status;
            _dataType = ValueDataType.Number;
            int[] parts = decimal.GetBits(_v);
            _precision = (parts[3] & 0x00FF0000) >> 16;
        }
        #region Converters

        /// <summary>
        /// Converts this PValue to a double.
        /// </summary>
        public double AsDouble
        {
            get { return (double)_v; }
        }

        /// <summary>
        /// Converts this PValue to a decimal.
        /// </summary>
        public decimal AsDecimal
        {
            get { return _v; }
        }

        /// <summary>
        /// Converts this PValue to an integer.
        /// </summary>
        public int AsInt
        {
            // The explicit decimal conversion truncates, so 2.9 gives 2 and -2.9 gives -2, and it
            // throws OverflowException outside the int range.
            get { return (int)_v; }
        }

        /// <summary>
        /// Converts this PValue to an unsigned integer.
        /// </summary>
        public uint AsUInt
        {
            get
            {
                // Negative values go through int first so that its bit pattern is reused: -1 gives
                // 4294967295 under unchecked arithmetic. Converting a negative decimal straight to
                // uint would throw.
                return (_v < 0)
                    ? (uint)(int)_v
                    : (uint)_v;
            }
        }

        /// <summary>
        /// Converts this PValue to a long.
        /// </summary>
        public long AsLong
        {
            // Truncates like AsInt and throws OverflowException outside the long range.
            get { return (long)_v; }
        }

        /// <summary>
        /// Converts this PValue to an unsigned long.
        /// </summary>
        public ulong AsULong
        {
            get
            {
                // Same approach as AsUInt on 64 bits, so -1 gives 18446744073709551615.
                return (_v < 0)
                    ? (ulong)(long)_v
                    : (ulong)_v;
            }
        }

        /// <summary>
        /// Converts this PValue to a boolean. 1 = true, else 0 = false.
        /// </summary>
        public bool AsBool
        {
            // Any nonzero value, including negatives and fractions such as 0.1, is true.
            get { return decimal.Zero == _v ? false : true; }
        }

        public FixedPointValue AsFixedPoint
        {
            get
            {
                // Uses the explicit operator below, so the result rests on FixedPointValue's own
                // conversion from decimal.
                return (FixedPointValue)this;
            }
        }

        #endregion

        public decimal Fraction
        {
            get
            {
                // Keeps the sign of the value, so -1.25 gives -0.25.
                return _v - decimal.Truncate(_v);
            }
        }

        public uint FractionAsUInt
        {
            get
            {
                // factor ends as 10 to the power Precision, because MaxPrecision is 10. The
                // fraction of the absolute value is scaled to whole digits, so 3.14 at precision 2
                // gives 14, while 1.05 gives 5 and its leading zero is lost.
                decimal factor = 1;
                decimal v = Math.Abs(_v);
                for (int i = 0; i < Precision; i++)
                    factor *= MaxPrecision;
                return (uint)((v - decimal.Truncate(v)) * factor);
            }
        }

        public ulong FractionAsULong
        {
            get
            {
                // Same as FractionAsUInt, but returns a ulong.
                decimal factor = 1;
                decimal v = Math.Abs(_v);
                for (int i = 0; i < Precision; i++)
                    factor *= MaxPrecision;
                return (ulong)((v - decimal.Truncate(v)) * factor);
            }
        }

        #region Conversion operators

        /// <summary>
        /// Compares values only, ignoring precision and status, so Unknown, whose value is 0,
        /// equals Zero; StrictEquals also compares precision and status.
        /// </summary>
        public static bool operator ==(PValue lhs, PValue rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(PValue lhs, PValue rhs)
        {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Uses PValue(decimal), so values are rounded to at most 10 places, and a number that
        /// cannot fit 64 bits even at precision 0 throws.
        /// </summary>
        public static implicit operator PValue(decimal d)
        {
            return new PValue(d);
        }

        /// <summary>
        /// Lets a PValue be used wherever a double is expected, as PValue(PValue, int) does to test
        /// the sign.
        /// </summary>
        public static implicit operator double(PValue pv)
        {
            return pv.AsDouble;
        }

        public static implicit operator PValue(bool b)
        {
            // Goes through PValue(decimal), so DataType is Number rather than the Boolean the bool
            // constructor gives.
            return new PValue(b ? decimal.One : decimal.Zero);
        }

        public static explicit operator FixedPointValue(PValue pv)
        {
            // Needs an explicit conversion from decimal on FixedPointValue; status and data type
            // are not carried over.
            return (FixedPointValue)pv._v;
        }

        public static explicit operator bool(PValue pv)
        {
            // The 0 becomes a PValue through the implicit decimal conversion, and != compares
            // values only, so any nonzero value, such as -0.5, is true.
            return pv != 0 ? true : false;
        }
        #endregion

        #region IComparable<PValue> Members

        public int CompareTo(PValue other)
        {
            // Orders by value alone, so 1.0 and 1.00 compare equal despite their different
            // precision.
            return decimal.Compare(_v, other.Value);
        }

        #endregion

        #region IEquatable<PValue> Members

        /// <summary>
        /// Returns true if the this and other PValue have the same value but not if they have same status and precision.
        /// </summary>
        /// <param name="other">Right hand side object of equality check</param>
        /// <returns>True if the this and other PValue have the same value</returns>
        public bool Equals(PValue other)
        {
            // Decimal equality ignores scale, so 2.5 at precision 1 equals 2.50 at precision 2.
            return _v == other.Value;
        }

        #endregion

        /// <summary>
        /// Returns true if the value is equal or numeric type regardless of precision.
        /// Note Added so that IEnum/PValue (eg PValue.Unknown) can be compared since Equals((IEnum)PValue.Unknown , new PValue(true)) will not compile.
        /// Do not call a.Equals(b), call PValue.Equals(a, b) as per http://msdn.microsoft.com/en-us/library/ms182358.aspx
        /// Note warning CA1062 here since we are suppressing we must also supress all calls from external functions.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "a is always null when we verify that o is instance of ")]
        public override bool Equals(object obj)
        {
            // Accepts IEnum, PValue, decimal and long; a boxed int or double matches none of these
            // and returns false even when numerically equal.
            if (obj is IEnum)
            {
                return _v == ((IEnum)obj).Value;
            }
            if (obj is PValue pv)
            {
                return _v == pv.Value;
            }
            if (obj is decimal d)
            {
                return _v == d;
            }
            if (obj is long f)
            {
                return _v == f;
            }
            return false;
        }

        /// <summary>
        /// Returns true if value, precision and status are equal.
        /// </summary>
        public bool StrictEquals(PValue other)
        {
            // 1.0 and 1.00 differ here because their precisions differ; data type is still not
            // compared.
            return _v == other._v && _precision == other._precision && _status == other._status;
        }

        #region GetHashCode

        public override int GetHashCode()
        {
            // Hashes only the decimal, so values that are equal under Equals, whatever their
            // precision or status, share a hash.
            return _v.GetHashCode();
        }

        #endregion

        #region Parse methods

        public static bool TryParse(string s, out PValue value)
        {
            // Parses with the current culture and sets value to Unknown on failure. A parsed
            // number goes through the implicit conversion, so one too large for 64 bits throws
            // instead of returning false.
            if (decimal.TryParse(s, out var d))
            {
                value = d;
                return true;
            }
            value = Unknown;
            return false;
        }

        public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out PValue value)
        {
            // Same as the other overload, with the style and format provider supplied by the
            // caller.
            if (decimal.TryParse(s, style, provider, out var d))
            {
                value = d;
                return true;
            }
            value = Unknown;
            return false;
        }

        #endregion
        /// <summary>
        /// Reads one type byte at offset and then the big-endian value sized by that type; offset
        /// is passed by ref so the caller continues after the value. No precision byte is read, so
        /// every result has precision 0, and the status comes from the caller.
        /// </summary>
        public static PValue FromBytes(ValueStatus status, byte[] data, ref int offset)
        {
            ValueDataType t = (ValueDataType)data[offset++];

            switch (t)
            {
                // Single-byte types set their status through the Status setter, since their
                // constructors take no status.
                case ValueDataType.Boolean:
                    return new PValue(data[offset++] != 0)
                    {
                        Status = status
                    };

                case ValueDataType.Int8:
                    return new PValue((sbyte)(data[offset++]))
                    {
                        Status = status
                    };

                case ValueDataType.UInt8:
                    return new PValue(data[offset++])
                    {
                        Status = status
                    };

                case ValueDataType.Int16:
                    return new PValue(data.FromBigEndian<short>(ref offset))
                    {
                        Status = status
                    };

                case ValueDataType.UInt16:
                    return new PValue(data.FromBigEndian<ushort>(ref offset))
                    {
                        Status = status
                    };

                case ValueDataType.Int32:
                    return new PValue(data.FromBigEndian<int>(ref offset), 0, status);

                case ValueDataType.UInt32:
                    return new PValue(data.FromBigEndian<uint>(ref offset), 0, status);

                case ValueDataType.Int64:
                    return new PValue(data.FromBigEndian<long>(ref offset), 0, status);

                case ValueDataType.UInt64:
                    return new PValue(data.FromBigEndian<ulong>(ref offset), 0, status);

                // An unrecognised type byte throws ArgumentOutOfRangeException after offset has
                // already moved past it.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Obsolete. Use Status, data, ref offset.
        /// This method will be removed in a future version.
        /// Please use <c>FromBytes(ValueStatus status, byte[] valueData)</c>
        /// instead.
        /// </summary>
        /// 
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        [Obsolete("This method will be removed in a future version. Please use" +
                  "FromBytes(ValueStatus status, byte[] valueData) instead.")]
        public static PValue FromBytes(byte[] data, ref int offset)
        {
            // The status is the signed byte in front of the type byte, so the layout read is
            // status, type, value.
            return FromBytes((ValueStatus)(sbyte)(data[offset++]), data, ref offset);
        }

        /// <summary>
        /// Layout: a signed status byte, a type byte, the big-endian value, a decimal-places byte
        /// and a unit id byte. When the unit id is 255, a length-prefixed unit string follows and
        /// is read by ExtractStringWithLength; any other id leaves unitString null.
        /// </summary>
        public static PValue FromBytesWithDpAndUnits(byte[] data, ref int offset, out int unitId, out string unitString)
        {
            ValueStatus s = (ValueStatus)(sbyte)(data[offset++]);
            ValueDataType t = (ValueDataType)(data[offset++]);
            PValue res;
            unitId = 0;
            switch (t)
            {
                case ValueDataType.Boolean:
                    res = new PValue((data[offset++] != 0))
                    {
                        Status = s
                    };
                    // Single-byte values still carry a decimal-places byte, which is skipped, so
                    // precision stays 0.
                    offset++;
                    break;
                case ValueDataType.Int8:
                    res = new PValue((sbyte)(data[offset++]))
                    {
                        Status = s
                    };
                    offset++;
                    break;
                case ValueDataType.UInt8:
                    res = new PValue(data[offset++])
                    {
                        Status = s
                    };
                    offset++;
                    break;
                case ValueDataType.Int16:
                    // C# evaluates arguments left to right, so the value is read before
                    // data[offset++] takes the decimal-places byte that follows it. For example
                    // Int16 0x04D2 followed by 2 gives 12.34.
                    res = new PValue(data.FromBigEndian<short>(ref offset), data[offset++], ValueDataType.Int16, s);
                    break;
                case ValueDataType.UInt16:
                    res = new PValue(data.FromBigEndian<ushort>(ref offset), data[offset++], ValueDataType.UInt16, s);
                    break;
                case ValueDataType.Int32:
                    res = new PValue(data.FromBigEndian<int>(ref offset), data[offset++], ValueDataType.Int32, s);
                    break;
                case ValueDataType.UInt32:
                    res = new PValue(data.FromBigEndian<uint>(ref offset), data[offset++], ValueDataType.UInt32, s);
                    break;
                case ValueDataType.Int64:
                    // Int64 and UInt64 use the public constructors, which already set those data
                    // types.
                    res = new PValue(data.FromBigEndian<long>(ref offset), data[offset++], s);
                    break;
                case ValueDataType.UInt64:
                    res = new PValue(data.FromBigEndian<ulong>(ref offset), data[offset++], s);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            unitId = data[offset++];
            if (unitId == 255)
            {
                unitString = data.ExtractStringWithLength(ref offset);
            }
            else
            {
                unitString = null;
            }
            return res;
        }

        #region To String methods
        /// <summary>
        /// Writes a type byte, a precision byte and then the payload: one byte for Boolean, Int8
        /// and UInt8, and a 4-byte big-endian fixed-point mantissa for Int32, UInt32 and the
        /// default branch.
        /// </summary>
        public byte[] ToBytes()
        {
            // Will default to int32 if not set correctly. 
            ValueDataType t = (_dataType == ValueDataType.Number) ? ValueDataType.Int32 : _dataType;
            byte[] data = null;
            switch (t)
            {
                case ValueDataType.Boolean:
                    // A bool takes a byte
                    data = new byte[] { (byte)t, (byte)Precision, (byte)(AsBool ? 1 : 0) };
                    break;
                case ValueDataType.Int8:
                case ValueDataType.UInt8:
                    // A byte takes a byte
                    data = new byte[] { (byte)t, (byte)Precision, unchecked((byte)(int)_v) };
                    break;
                case ValueDataType.Int32:
                case ValueDataType.UInt32:
                    // An integer takes four bytes, precision takes a byte, the type takes a byte.
                    data = new byte[sizeof(int) + 2];
                    data[0] = (byte)t;
                    data[1] = (byte)Precision;
                    
                    FenveZa.Common.Utils.EndianExtensions.BigEndianExtensions.ToBigEndian(AsFixedPoint.Value, data, 2);
                    break;
                case ValueDataType.Int64:
                case ValueDataType.UInt64:
                case ValueDataType.Single:
                case ValueDataType.Double:
                case ValueDataType.StringId:
                case ValueDataType.String:
                    break;
                // Reached by any other tag, such as Int16 and UInt16, which get the same six-byte
                // layout as Int32.
                default:
                    // An integer takes four bytes, precision takes a byte, the type takes a byte.
                    data = new byte[sizeof(int) + 2];
                    data[0] = (byte)t;
                    data[1] = (byte)Precision;

                    // Writes the scaled fixed-point integer, matching the precision byte.
                    FenveZa.Common.Utils.EndianExtensions.BigEndianExtensions.ToBigEndian(AsFixedPoint.Value, data, 2);
                    break;
            }

            return data;
        }

        public override string ToString()
        {
            // Formats with the current culture and keeps the trailing zeros that the scale holds,
            // so a value at precision 2 shows two places.
            return _v.ToString();
        }

        public string ToStringInvariant()
        {
            // Uses a period as the decimal separator whatever the current culture is.
            return _v.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public string ToString(IFormatProvider formatProvider)
        {
            return _v.ToString(formatProvider);
        }

        /// <summary>
        /// Each format unpacks decimal-digit or bit fields from the integer part; Dec and any
        /// unlisted format fall back to ToString().
        /// </summary>
        public string ToString(ParameterDisplayFormat format)
        {
            switch (format)
            {
                case ParameterDisplayFormat.Date:
                    {
                        // yyyy-mm-dd, dd mm yy packed into one cell
                        int value = AsInt;
                        // For example 311224 gives day 31, month 12 and year 2024.
                        int day = (value / 10000) % 100;
                        int month = (value / 100) % 100;
                        int year = (value % 100) + 2000;
                        return $"{year:d4}-{month:d2}-{day:d2}";
                    }
                case ParameterDisplayFormat.Time:
                    {
                        // hh:mm:ss
                        uint value = AsUInt;
                        // For example 134502 gives 13:45:02; only the last six digits count.
                        uint hour = (value / 10000) % 100;
                        uint min = (value / 100) % 100;
                        uint sec = (value) % 100;
                        return $"{hour:D2}:{min:D2}:{sec:D2}";
                    }
                case ParameterDisplayFormat.String:
                    {
                        // ASCII chars, 4 to a word
                        uint value = AsUInt;
                        string rslt = string.Empty;
                        // Reads the most significant byte first, so 0x41424300 gives ABC: the zero
                        // byte becomes a space and TrimEnd removes it.
                        for (int i = 3; i >= 0; i--)
                        {
                            char ch = (char)((value >> (i * 8)) & 0xff);
                            if (ch < ' ' || ch > 127) ch = ' ';
                            rslt += ch;
                        }
                        return rslt.TrimEnd();
                    }
                case ParameterDisplayFormat.Binary:
                    // Binary format, by byte or word depending what the value fits into
                    StringBuilder b = new StringBuilder();
                    uint x = AsUInt;
                    // Prints 16 bits by default, 8 for Int8 and UInt8, and 1 for Boolean. A space
                    // follows bits 12, 8 and 4, so UInt8 5 gives 0000 0101.
                    uint mask = 0x8000;
                    if (DataType == ValueDataType.Int8 || DataType == ValueDataType.UInt8)
                    {
                        mask = 0x80;
                    }
                    else if (DataType == ValueDataType.Boolean)
                    {
                        mask = 0x01;
                    }
                    while (mask != 0)
                    {
                        b.Append((x & mask) == 0 ? "0" : "1");
                        if (mask == 0x1000 || mask == 0x100 || mask == 0x10)
                        {
                            b.Append(" ");
                        }
                        mask >>= 1;
                    }
                    return b.ToString();
                case ParameterDisplayFormat.IPAddress:
                    // IP address in A.B.C.D format
                    uint v = AsUInt;
                    // The most significant byte is printed first, each byte in decimal.
                    uint a1 = (v >> 24) & 0xff;
                    uint a2 = (v >> 16) & 0xff;
                    uint a3 = (v >> 8) & 0xff;
                    uint a4 = v & 0xff;
                    return a1 + "." + a2 + "." + a3 + "." + a4;
                case ParameterDisplayFormat.MACAddress:
                    // MAC address as 12 hex digits
                    ulong mac = AsULong;
                    // Pads with zeros to twelve uppercase hex digits; larger values print more
                    // digits.
                    return mac.ToString("X12");
                case ParameterDisplayFormat.Version:
                    // Version like X.Y.Z.P
                    uint ver = AsUInt;
                    // Two decimal digits per field, so 1020304 gives 01.02.03.04.
                    uint x1 = (ver / 1000000) % 100;
                    uint y1 = (ver / 10000) % 100;
                    uint z1 = (ver / 100) % 100;
                    uint p1 = (ver) % 100;
                    return string.Format("{0:D2}.{1:D2}.{2:D2}.{3:D2}", x1, y1, z1, p1);
                case ParameterDisplayFormat.SlotMenuParameter:
                    // Slot menu and parameter, like XX.YY.ZZZ
                    uint ss = AsUInt;
                    // Two digits of slot, two of menu and three of parameter, so 1203045 gives
                    // 12.03.045.
                    uint s1 = (ss / 100000) % 100;
                    uint m1 = (ss / 1000) % 100;
                    uint p2 = (ss) % 1000;
                    return $"{s1}.{m1:D2}.{p2:D3}";
                case ParameterDisplayFormat.LeadZeroPad:
                    {
                        // The pad width is the digit count of the type's largest value (3, 5, 19
                        // or 20), and every other type gets 10; AsLong drops any fraction.
                        var zeroCount = ((DataType == ValueDataType.Int8 || DataType == ValueDataType.UInt8) ? 3 :
                            ((DataType == ValueDataType.Int16 || DataType == ValueDataType.UInt16) ? 5 :
                            ((DataType == ValueDataType.Int64) ? 19 :
                            ((DataType == ValueDataType.UInt64) ? 20 : 10))));

                        return AsLong.ToString("D" + zeroCount);
                    }
                case ParameterDisplayFormat.MaxValuePerDigit:
                    // Stored as decimal point
                    return ToString();
                case ParameterDisplayFormat.MenuParamNumeric:
                    {
                        // Stored as decimal point
                        long rate = this.FixedPointValue / 1000;
                        long frac = this.FixedPointValue % 1000;
                        return $"{rate % 100:D2}.{frac:D3}";
                    }
                case ParameterDisplayFormat.MenuParamAlphaNumeric:
                    {
                        // Stored as decimal point
                        long rate = this.FixedPointValue / 1000;
                        long frac = this.FixedPointValue % 1000;
                        int n1 = (int)(rate % 100);
                        if (n1 >= 26)
                        { 
                            return $"{Convert.ToChar(64 + n1 / 26)}{Convert.ToChar(65 + n1 % 26)}{frac:D2}";
                        }
                        return $"{Convert.ToChar(65 + n1)}{frac:D2}";
                    }
                // default is ParameterDisplayFormat.Dec:
                default:
                    return ToString();
            }
        }

        /// <summary>
        /// Tries the reference parameter's rules in order: a matching mnemonic caption, then the
        /// localised true and false texts for the Bit type, then Binary with the parameter's Size
        /// in bits, and otherwise its DisplayFormat. If no mnemonic matches, the later rules still
        /// apply.
        /// </summary>
        public string ToString(IParameter referenceParameter)
        {
            if (referenceParameter == null)
                throw new ArgumentNullException("referenceParameter");

            // MNEMONIC
            if (referenceParameter.Mnemonic)
            {
                var mnemonics = referenceParameter.MnemonicCaptionList;
                if (mnemonics != null)
                {
                    uint val = this.AsUInt;
                    foreach (var item in mnemonics)
                    {
                        // The first caption whose Value equals AsUInt is used.
                        if (item.Value == val)
                            return item.Name;
                    }
                }
            }

            // BIT
            if (referenceParameter.Type == ParameterType.Bit)
            {
                return (this.AsBool) ? SR.BitParameterTrueValue : SR.BitParameterFalseValue;
            }

            if (referenceParameter.DisplayFormat == (int)ParameterDisplayFormat.Binary)
            {
                // Unlike the Binary branch of ToString(format), this uses the parameter's Size and
                // groups nibbles from the low end.
                return ToBinaryString(AsUInt, referenceParameter.Size, true);
            }
            return ToString((ParameterDisplayFormat)referenceParameter.DisplayFormat);
        }

        /// <summary>
        /// Convert the specified value to a binary string
        /// </summary>
        /// <param name="value">A value</param>
        /// <param name="bits">Size of the value in bits</param>
        /// <param name="spaceNibbles">Break up binary using spaces so a nibble (4 bits) are spaced out</param>
        /// <returns>String of length bits (or greater if the number wont fit in the specified bits argument)</returns>
        public static string ToBinaryString(uint value, int bits, bool spaceNibbles)
        {
            // The first loop widens bits until the value fits, up to 32, so 20 with bits 4 grows
            // to 5. The second loop prints from the top bit down and adds a space after each bit
            // at position 4, 8 and so on up to 28, so that example yields 1 0100.
            StringBuilder builder = new StringBuilder();
            for (; bits < 32 && value >= (uint)(1 << bits); bits++)
            { }
            for (uint bit = (1U << bits - 1); bit != 0; bit >>= 1)
            {
                builder.Append((value & bit) == 0 ? "0" : "1");
                if (spaceNibbles && (bit & 0x11111110) != 0)
                {
                    builder.Append(" ");
                }
            }
            return builder.ToString();
        }
        #endregion

        /// <summary>The value 1 (the safety views' "on").</summary>
        public static readonly PValue OneValue = new PValue(1);
    }

    /// <summary>
    /// Decides by TypeCode whether a type is byte, short, ushort, int, uint, long, ulong, double or
    /// decimal; sbyte, float and every other type give false.
    /// </summary>
    internal static class ValueConverterUtils 
    {
        internal static bool IsNumericType(Type typ)
        {
            var typeCode = Type.GetTypeCode(typ);
            switch (typeCode)
            {
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;

                default:
                    return false;
            }
        }
    }
}
