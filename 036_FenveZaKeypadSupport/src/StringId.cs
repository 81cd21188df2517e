using System;
using System.Globalization;

namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// Identifier of a keypad string. It is written to XML as its decimal number and read back
    /// from that text; two identifiers with the same number are equal.
    /// </summary>
    internal sealed class StringId : IComparable<StringId>
    {
        /// <summary>
        /// The identifier written where no string is set.
        /// </summary>
        public static readonly StringId Null = new StringId(-1);

        private readonly short _value;

        public StringId(short value)
        {
            _value = value;
        }

        public StringId(string value)
            : this(short.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture))
        {
        }

        public int CompareTo(StringId other)
        {
            return other == null ? 1 : _value.CompareTo(other._value);
        }

        public override bool Equals(object obj)
        {
            var other = obj as StringId;
            return other != null && other._value == _value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public static bool operator ==(StringId left, StringId right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(StringId left, StringId right)
        {
            return !Equals(left, right);
        }

        public override string ToString()
        {
            return _value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
