/*
 * Base for one raw parameter value addressed by a menu and a parameter number. Records sort by
 * that address, and subclasses supply serialisation and conversion.
 */
using System;

namespace FenveZa.Parameters.Raw
{
    public abstract class RawParameterRecord : IComparable<RawParameterRecord>
    {
        public int Menu { get; set; }
        public int Parameter { get; set; }
        public ulong Value { get; set; }

        public int CompareTo(RawParameterRecord other)
        {
            // The key shifts the menu into the upper 16 bits: menu 2, parameter 5 gives 131077.
            var thisValue = (Menu << 16) + Parameter;
            var otherValue = (other.Menu << 16) + other.Parameter;

            return (otherValue >= thisValue ? (otherValue > thisValue ? -1 : 0) : 1);
        }

        public abstract void Serialize(System.IO.BinaryWriter writer, RawParameterRecord previousParameter);

        public abstract Parameter AsParameter { get; }

        public abstract Values.PValue ValueAsPValue { get; }
    }
}
