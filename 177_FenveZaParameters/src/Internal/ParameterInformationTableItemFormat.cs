/*
 * Wraps a packed integer of parameter flags and small numeric fields, decodes each one by shift
 * and mask, and converts between that packing and a parameter object in both directions.
 * FromParameter builds the packing from an IParameter's properties, and UpdateParameter writes a
 * packing back onto a Parameter. ToString renders the set flags as short codes, and the
 * UnsignedToPValue overloads turn raw unsigned values into PValues using the packed decimal places
 * and signedness.
 */
using System.Text;
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters.Internal
{
    ///<summary>Represents the packed format flags of an item in the Parameter Information Table</summary>
    internal struct ParameterInformationTableItemFormat
    {
        /// <summary>
        /// Bit layout is 0 BU, 1 writable, 2 not readable, 3 protected, 4 not visible, 5 not
        /// clonable, 6 rating dependent, 7 no default, 8-11 decimal places, 12 variable max, 13
        /// string, 14 destination, 15 filtered, 16 pseudo read-only, 17-20 display format and 22-29
        /// units.
        /// </summary>
        private readonly int _format;

        public ParameterInformationTableItemFormat(int format)
        {
            _format = format;
        }

        /// <summary>
        /// Bipolar and Unipolar both read bit 0, so exactly one of them is true for any value.
        /// </summary>
        public bool Bipolar => !BU;

        public bool BU => ((_format >> 0) & 1) != 0;

        /// <summary>
        /// Four bits give a range of 0 to 15; for 0x203 this is 2.
        /// </summary>
        public int DecimalPlaces => (_format >> 8) & 0xF;

        public bool Destination => ((_format >> 14) & 1) != 0;

        public int DisplayFormat => (_format >> 17) & 0xF;

        public bool Filtered => ((_format >> 15) & 1) != 0;

        public int Format => _format;

        public bool NoDefault => ((_format >> 7) & 1) != 0;

        public bool NotClonable => ((_format >> 5) & 1) != 0;

        public bool NotReadable => ((_format >> 2) & 1) != 0;

        public bool NotVisible => ((_format >> 4) & 1) != 0;

        public bool Protected => ((_format >> 3) & 1) != 0;

        public bool PsuedoReadOnly => ((_format >> 16) & 1) != 0;

        public bool RatingDependant => ((_format >> 6) & 1) != 0;

        public bool StringParameter => ((_format >> 13) & 1) != 0;

        public bool Unipolar => BU;

        /// <summary>
        /// Eight bits starting at bit 22 give a range of 0 to 255.
        /// </summary>
        public int Units => (_format >> 22) & 0xFF;

        public bool VariableMax => ((_format >> 12) & 1) != 0;

        public bool Writable => ((_format >> 1) & 1) != 0;

        /// <summary>
        /// Flag codes appear in a fixed order, each followed by a comma, and the three numeric
        /// fields are always added last; 0x203 renders as "BU,W,DPOS:2,DisplayFormat:0,Units:0".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            if (BU)
            {
                sb.Append("BU,");
            }
            if (Writable)
            {
                sb.Append("W,");
            }
            if (NotReadable)
            {
                sb.Append("NR,");
            }
            if (Protected)
            {
                sb.Append("PT,");
            }
            if (NotVisible)
            {
                sb.Append("NV,");
            }
            if (NotClonable)
            {
                sb.Append("NC,");
            }
            if (RatingDependant)
            {
                sb.Append("RA,");
            }
            if (NoDefault)
            {
                sb.Append("ND,");
            }
            if (VariableMax)
            {
                sb.Append("VM,");
            }
            if (StringParameter)
            {
                sb.Append("TE,");
            }
            if (Destination)
            {
                sb.Append("DE,");
            }
            if (Filtered)
            {
                sb.Append("FI,");
            }
            if (PsuedoReadOnly)
            {
                sb.Append("PR,");
            }
            sb.AppendFormat("DPOS:{0},", DecimalPlaces);
            sb.AppendFormat("DisplayFormat:{0},", DisplayFormat);
            sb.AppendFormat("Units:{0}", Units);
            return sb.ToString();
        }

        public PValue UnsignedToPValue(uint value)
        {
            // Scaling and signedness come only from this format, through DecimalPlaces and
            // Bipolar, the inverse of bit 0.
            return PValue.FromFixedPoint(value, DecimalPlaces, Bipolar);
        }

        public PValue UnsignedToPValue(ulong value)
        {
            return PValue.FromFixedPoint(value, DecimalPlaces, Bipolar);
        }

        public PValue UnsignedToPValue(ushort value)
        {
            return PValue.FromFixedPoint(value, DecimalPlaces, Bipolar);
        }

        /// <summary>
        /// Negated properties such as Readable, Visible and Cloneable are stored inverted to match
        /// the Not... decoders, so a parameter that is readable, visible and cloneable leaves those
        /// bits clear.
        /// </summary>
        public static ParameterInformationTableItemFormat FromParameter(IParameter p)
        {
            var format = 0;
            if (p.Writeable)
            {
                format |= 1 << 1;
            }
            if (!p.Readable)
            {
                format |= 1 << 2;
            }
            if (p.PseudoReadOnly)
            {
                format |= 1 << 16;
            }
            if (p.Filtered)
            {
                format |= 1 << 15;
            }
            if (p.Destination)
            {
                format |= 1 << 14;
            }
            if (p.VariableRange)
            {
                format |= 1 << 12;
            }
            if (!p.Visible)
            {
                format |= 1 << 4;
            }
            if (!p.Cloneable)
            {
                format |= 1 << 5;
            }
            if (p.NoDefault)
            {
                format |= 1 << 7;
            }
            if (p.Protected)
            {
                format |= 1 << 3;
            }
            if (p.RatingDepedent)
            {
                format |= 1 << 6;
            }
            if (p.Mnemonic)
            {
                format |= 1 << 13;
            }
            // Masking after the shift drops out-of-range values instead of letting them spill into
            // neighbouring fields: Precision 18 stores 2, and UnitId 300 stores 44.
            format |= (p.DisplayFormat << 17) & (0xF << 17);
            format |= (p.UnitId << 22) & (0xFF << 22);
            format |= (p.Precision << 8) & (0xF << 8);
            // For a bit parameter bit 0 is set when its default is 1; for other types it is set
            // when the parameter is unsigned.
            if (p.Type == ParameterType.Bit ? p.Default == (PValue)1m : !p.Signed)
            {
                format |= 1 << 0;
            }
            return new ParameterInformationTableItemFormat(format);
        }

        /// <summary>
        /// p.Type must already be set before this call, because it decides whether bit 0 becomes
        /// the default or the signedness; the other assignments are the inverse of FromParameter's
        /// mapping.
        /// </summary>
        public static void UpdateParameter(Parameter p, ParameterInformationTableItemFormat fmt)
        {
            p.Writeable = fmt.Writable;
            p.Readable = !fmt.NotReadable;
            p.PseudoReadOnly = fmt.PsuedoReadOnly;
            p.Filtered = fmt.Filtered;
            p.Destination = fmt.Destination;
            p.VariableRange = fmt.VariableMax;
            p.Visible = !fmt.NotVisible;
            p.Cloneable = !fmt.NotClonable;
            p.NoDefault = fmt.NoDefault;
            p.Protected = fmt.Protected;
            p.RatingDepedent = fmt.RatingDependant;
            p.Mnemonic = fmt.StringParameter;
            p.UnitId = fmt.Units;
            p.DisplayFormat = fmt.DisplayFormat;
            p.Precision = fmt.DecimalPlaces;
            if (p.Type == ParameterType.Bit)
            {
                p.Default = (PValue)fmt.BU;
            }
            else
            {
                p.Signed = !fmt.BU;
            }
        }
    }
}
