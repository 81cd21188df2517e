using FenveZa.Parameters.Values;
using System;
using System.Text;

namespace FenveZa.Parameters.Raw
{
    /// <summary>
    /// Unpacks the parameter format bitfields
    /// </summary>
    public struct ParameterFormat
    {
        int _format;

        /// <summary>
        /// Constructs with the generic format field.
        /// </summary>
        /// <param name="format">The format field value.</param>
        public ParameterFormat(int format)
        {
            _format = format;
        }

        /// <summary>
        /// Gets the raw unpacked format
        /// </summary>
        public int Format { get { return _format; } }

        /// <summary>
        /// Gets the unit code of the parameter
        /// </summary>
        public int Units { get { return (_format & 0x3FC00000) >> 22; } }

        /// <summary>
        /// Gets the display format
        /// </summary>
        public int DisplayFormat { get { return (_format & 0x001E0000) >> 17; } }

        /// <summary>
        /// Indicates that the parameter is pseudo read only
        /// </summary>
        [Obsolete]
        public bool PsuedoReadOnly { get { return PseudoReadOnly; } }
        
        /// <summary>
        /// Indicates that the parameter is pseudo read only
        /// </summary>
        public bool PseudoReadOnly { get { return (_format & 0x00010000) != 0; } }

        /// <summary>
        /// Indicates that the parameter is a filtered parameter
        /// </summary>
        public bool Filtered { get { return (_format & 0x00008000) != 0; } }

        /// <summary>
        /// Indicates that the parameter is a destination parameter
        /// </summary>
        public bool Destination { get { return (_format & 0x00004000) != 0; } }

        /// <summary>
        /// Indicates that the parameter is a mnemonic parameter
        /// </summary>
        public bool StringParameter { get { return (_format & 0x00002000) != 0; } }

        /// <summary>
        /// Indicates that the parameter has a variable max
        /// </summary>
        public bool VariableMax { get { return (_format & 0x00001000) != 0; } }

        /// <summary>
        /// Gets the number of decimal places
        /// </summary>
        public int DecimalPlaces { get { return (_format & 0x00000F00) >> 8; } }

        /// <summary>
        /// Gets a value that indicates that the parameter has no default
        /// </summary>
        public bool NoDefault { get { return (_format & 0x00000080) != 0; } }

        /// <summary>
        /// Mispelt RatingDependant
        /// </summary>
        [Obsolete]
        public bool RatingDependant { get { return RatingDependent; } }
        /// <summary>
        /// Gets a value that indicates that the parameter's meaning depends on the drive rating
        /// </summary>
        public bool RatingDependent { get { return (_format & 0x00000040) != 0; } }

        /// <summary>
        /// Mispelt NotClonable
        /// </summary>
        [Obsolete]
        public bool NotClonable { get { return NotCloneable; } }
        /// <summary>
        /// Gets a value that indicates that the parameter should not be cloned
        /// </summary>
        public bool NotCloneable { get { return (_format & 0x00000020) != 0; } }

        /// <summary>
        /// Gets a value that indicates if the parameter is not visible
        /// </summary>
        public bool NotVisible { get { return (_format & 0x00000010) != 0; } }

        /// <summary>
        /// Gets a value that indicates if the parameter is protected
        /// </summary>
        public bool Protected { get { return (_format & 0x00000008) != 0; } }

        /// <summary>
        /// Gets a value that indicates that the parameter cannot be read
        /// </summary>
        public bool NotReadable { get { return (_format & 0x00000004) != 0; } }

        /// <summary>
        /// Gets a value that indicates whether the parameter can be changed
        /// </summary>
        public bool Writable { get { return (_format & 0x00000002) != 0; } }

        /// <summary>
        /// Gets a value that indicates that the parameter is backwards compatible
        /// </summary>
        public bool BU { get { return (_format & 0x00000001) != 0; } }

        /// <summary>
        /// Updates the Parameter's attributes from format
        /// </summary>
        /// <param name="p"></param>
        /// <param name="fmt"></param>
        internal static void UpdateParameterAttributesFromFormat(Parameter p, ParameterFormat fmt)
        {
            p.UpdateAttributes(fmt);
        }

        /// <summary>
        /// Converts a parameter to the ParameterFormat equivalent
        /// </summary>
        /// <param name="p">Parameter</param>
        /// <returns>Parameter format</returns>
        public static ParameterFormat FromParameter(IParameter p)
        {
            // The bit positions must match the property masks above so the value round-trips
            // through the getters.
            int format = 0;
            if (p.Writeable)
                format |= 0x02;
            // The stored bit means not readable, so it is the inverse of Readable.
            if (!p.Readable)
                format |= 0x04;
            if (p.PseudoReadOnly)
                format |= 0x00010000;
            if (p.Filtered)
                format |= 0x00008000;
            if (p.Destination)
                format |= 0x00004000;
            if (p.VariableRange)
                format |= 0x00001000;
            if (!p.Visible)
                format |= 0x00000010;
            if (!p.Cloneable)
                format |= 0x00000020;
            if (p.NoDefault)
                format |= 0x00000080;
            if (p.Protected)
                format |= 0x00000008;
            if (p.RatingDepedent)
                format |= 0x00000040;
            if (p.Mnemonic)
                format |= 0x00002000;

            // Fields are masked after shifting, so out of range values are truncated, e.g.
            // precision 17 is stored as 1.
            format |= (p.DisplayFormat << 17) & 0x001E0000;
            format |= (p.UnitId << 22) & 0x3FC00000;
            format |= (p.Precision << 8) & 0x00000F00;

            // BU bit is set for a bit parameter defaulting to one, or for an
            // unsigned parameter of any other type
            if (p.Type == ParameterType.Bit
                    ? p.Default == (PValue)decimal.One
                    : !p.Signed)
                format |= 0x00000001;

            return new ParameterFormat(format);
        }

        /// <summary>
        /// Constructs Parameter Attrributes
        /// </summary>
        /// <param name="s">ParFormat string</param>
        /// <returns>ParameterFormat</returns>
        public static ParameterFormat FromString(string s)
        {
            // Tokens are upper-cased, so matching is case-insensitive; unknown tokens are skipped.
            ParameterFormatMask mask = 0;
            foreach (string att in s.ToUpper().Split(new char[] { ',' }))
            {
                switch (att)
                {
                    case "BU":
                        mask |= ParameterFormatMask.BU;
                        break;
                    case "W":
                        mask |= ParameterFormatMask.W;
                        break;
                    case "NR":
                        mask |= ParameterFormatMask.NR;
                        break;
                    case "PT":
                        mask |= ParameterFormatMask.PT;
                        break;
                    case "NV":
                        mask |= ParameterFormatMask.NV;
                        break;
                    case "NC":
                        mask |= ParameterFormatMask.NC;
                        break;
                    case "RA":
                        mask |= ParameterFormatMask.RA;
                        break;
                    case "ND":
                        mask |= ParameterFormatMask.ND;
                        break;
                    case "VM":
                        mask |= ParameterFormatMask.VM;
                        break;
                    case "TE":
                        mask |= ParameterFormatMask.TE;
                        break;
                    case "DE":
                        mask |= ParameterFormatMask.DE;
                        break;
                    case "FI":
                        mask |= ParameterFormatMask.FI;
                        break;
                    case "PR":
                        mask |= ParameterFormatMask.PR;
                        break;
                    default:
                        // These values aren't encoded using an encoding mask,
                        // instead they are encoded using : and the value
                        string[] t = att.Split(new char[] { ':' });
                        if (t.Length == 2)
                        {
                            if (int.TryParse(t[1], out int value))
                            {
                                switch (t[0])
                                {
                                    case "DPOS":
                                        // Unlike FromParameter, these shifted values are not
                                        // masked, so an oversized value spills into neighbouring
                                        // fields.
                                        mask = (ParameterFormatMask)((int)mask | (value << 8));
                                        break;
                                    case "DISPLAYFORMAT":
                                        mask = (ParameterFormatMask)((int)mask | (value << 17));
                                        break;
                                    case "UNITS":
                                        mask = (ParameterFormatMask)((int)mask | (value << 22));
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
            return new ParameterFormat((int)mask);
        }

        /// <summary>
        /// Returns the SC compatible string encoding of the parameter format
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            if (BU)
                b.Append("BU,");
            if (Writable)
                b.Append("W,");
            if (NotReadable)
                b.Append("NR,");
            if (Protected)
                b.Append("PT,");
            if (NotVisible)
                b.Append("NV,");
            if (NotCloneable)
                b.Append("NC,");
            if (RatingDependent)
                b.Append("RA,");
            if (NoDefault)
                b.Append("ND,");
            if (VariableMax)
                b.Append("VM,");
            if (StringParameter)
                b.Append("TE,");
            if (Destination)
                b.Append("DE,");
            if (Filtered)
                b.Append("FI,");
            if (PseudoReadOnly)
                b.Append("PR,");

            // The numeric fields are always written, even when zero, in the "NAME:value" form
            // FromString parses; e.g. "W,DPOS:2,DisplayFormat:0,Units:3".
            b.AppendFormat("DPOS:{0},", DecimalPlaces);
            b.AppendFormat("DisplayFormat:{0},", DisplayFormat);
            b.AppendFormat("Units:{0}", Units);

            return b.ToString();
        }
    }
}
