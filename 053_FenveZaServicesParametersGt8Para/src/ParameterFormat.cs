using System;
using System.Linq;
using System.Text;

namespace FenveZa.Services.Parameters.Gt8ParameterFile
{
    /// <summary>
    /// Reads/writes GT8-style parameter format.
    /// </summary>
    public struct ParameterFormat
    {
        /// <summary>
        /// Any one of a combination of these.
        /// </summary>
        [Flags()]
        private enum FormatMask
        {
            /// <summary>
            /// bit 1.
            /// </summary>
            BU = 0x1,

            /// <summary>
            /// bit 2.
            /// </summary>
            W = 0x2,

            /// <summary>
            /// bit 3.
            /// </summary>
            NR = 0x4,

            /// <summary>
            /// bit 4.
            /// </summary>
            PT = 0x8,

            /// <summary>
            /// bit 5.
            /// </summary>
            NV = 0x10,

            /// <summary>
            /// bit 6.
            /// </summary>
            NC = 0x20,

            /// <summary>
            /// bit 7.
            /// </summary>
            RA = 0x40,

            /// <summary>
            /// bit 8.
            /// </summary>
            ND = 0x80,

            /// <summary>
            /// bits 9, 10, 11 and 12.
            /// </summary>
            DPX = 0xF00,

            /// <summary>
            /// bit 13.
            /// </summary>
            VM = 0x1000,

            /// <summary>
            /// bit 14.
            /// </summary>
            TE = 0x2000,

            /// <summary>
            /// bit 15.
            /// </summary>
            DE = 0x4000,

            /// <summary>
            /// bits 18, 19, 20 and 21.
            /// </summary>
            DFX = 0x1E0000,

            /// <summary>
            /// bit 16.
            /// </summary>
            FI = 0x8000,

            /// <summary>
            /// bit 17.
            /// </summary>
            PR = 0x10000,

            /// <summary>
            /// bit 22.
            /// </summary>
            FL = 0x200000,

            /// <summary>
            /// the next 6 bits. Must be cast (or shifted) to int to be useful.
            /// </summary>
            UNITSX = 0xFC00000,

            /// <summary>
            /// the first bit in the DPoS sequence.
            /// </summary>
            DecimalPlacesShift = 8,

            /// <summary>
            /// the first bit in the DFS sequence.
            /// </summary>
            DisplayFormatShift = 17,

            /// <summary>
            /// the first bit in the Units sequence.
            /// </summary>
            UnitsShift = 22
        }

        /// <summary>
        /// Packed 32-bit word holding every flag and field below; the properties only decode it, so
        /// a default instance reads as all flags clear with zero units, display format and
        /// precision.
        /// </summary>
        private int _format;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterFormat"/> struct.
        /// </summary>
        /// <param name="format">The format.</param>
        public ParameterFormat(int format)
        {
            _format = format;
        }

        /// <summary>
        /// Gets the format.
        /// </summary>
        /// <value>The format.</value>
        public int Format
        {
            get { return _format; }
        }

        /// <summary>
        /// Gets the units.
        /// </summary>
        /// <value>The units.</value>
        public int Units
        {
            get 
            {
                // Units occupy bits 22 to 27; for example a format of 0x00C00000 gives (0x00C00000
                // & 0xFC00000) >> 22 = 3. Because the mask stops below bit 31 the result is never
                // negative, always 0 to 63.
                return (_format & (int)FormatMask.UNITSX) >> (int)FormatMask.UnitsShift;
            }
        }

        /// <summary>
        /// Gets the display format.
        /// </summary>
        /// <value>The display format.</value>
        public int DisplayFormat
        {
            get
            {
                // Display format is four bits starting at bit 17, so it ranges 0 to 15; a format
                // of 0x00060000 yields 3.
                return (_format & (int)FormatMask.DFX) >> (int)FormatMask.DisplayFormatShift;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter can be written to and read from in the parameter table, but it has no effect on drive operation.
        /// </summary>
        /// <value><c>true</c> if [psuedo read only]; otherwise, <c>false</c>.</value>
        public bool PsuedoReadOnly
        {
            get
            {
                return (_format & (int)FormatMask.PR) != 0;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether the parameter is a filter parameter. Used to affect the display of parameters in the scan/select menu.
        /// </summary>
        /// <value><c>true</c> if this instance is filtered; otherwise, <c>false</c>.</value>
        public bool Filtered
        {
            get
            {
                return (_format & (int)FormatMask.FI) != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter is a destination parameter. Destination parameters can be selected from the drive or system menus.
        /// </summary>
        /// <value><c>true</c> if this instance is a destination; otherwise, <c>false</c>.</value>
        public bool Destination
        {
            get
            {
                return (_format & (int)FormatMask.DE) != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is a string parameter. 16 bytes reserved for name.
        /// </summary>
        /// <value><c>true</c> if this instance is a string parameter; otherwise, <c>false</c>.</value>
        public bool StringParameter
        {
            get
            {
                return (_format & (int)FormatMask.TE) != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the maximum value is a variable parameter.
        /// </summary>
        /// <value><c>true</c> if the maximum value is a variable parameter; otherwise, <c>false</c>.</value>
        public bool VariableMax
        {
            get
            {
                return (_format & (int)FormatMask.VM) != 0;
            }
        }

        /// <summary>
        /// Gets the decimal places.
        /// </summary>
        /// <value>The decimal places.</value>
        public int DecimalPlaces
        {
            get
            {
                // Decimal places use bits 8 to 11, so the precision is 0 to 15; for example
                // 0x00000200 yields 2.
                return (_format & (int)FormatMask.DPX) >> (int)FormatMask.DecimalPlacesShift;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to set the parameter to this when customer wants to reset a parameter to its default value. 
        /// If false, then the parameter default value can always be written to the parameter in the drive.
        /// </summary>
        /// <value><c>true</c> if the parameter should not be set to default value when drive is reset. Otherwise, <c>false</c>.</value>
        public bool NoDefault
        {
            get
            {
                return (_format & (int)FormatMask.ND) != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter default is dependant on the power rating.
        /// </summary>
        /// <value><c>true</c> if the power rating is used to calculate default; otherwise, <c>false</c>.</value>
        public bool RatingDependant
        {
            get
            {
                return (_format & (int)FormatMask.RA) != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter will not be copied from one MCDMB to another.
        /// </summary>
        /// <value><c>true</c> if the parameter should not be copied between drives; otherwise, <c>false</c>.</value>
        public bool NotClonable
        {
            get
            {
                return (_format & (int)FormatMask.NC) != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter will never be visible.
        /// </summary>
        /// <value><c>true</c> if the parameter should never be visible; otherwise, <c>false</c>.</value>
        public bool NotVisible
        {
            get
            {
                return (_format & (int)FormatMask.NV) != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter cannot be seen unless it's a factory drive.
        /// </summary>
        /// <value><c>true</c> if the parameter is protected; otherwise, <c>false</c>.</value>
        public bool Protected
        {
            get
            {
                return (_format & (int)FormatMask.PT) != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter cannot be read from the drive.
        /// </summary>
        /// <value><c>true</c> if this instance is not readable; otherwise, <c>false</c>.</value>
        public bool NotReadable
        {
            get
            {
                return (_format & (int)FormatMask.NR) != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter can be written to on a normal display or not.
        /// </summary>
        /// <value><c>true</c> if the parameter should be writable; otherwise, <c>false</c>.</value>
        public bool Writable
        {
            get
            {
                return (_format & (int)FormatMask.W) != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter is signed or not. 
        /// If not signed the maximum and minimum limits now assume an unsigned range.
        /// </summary>
        /// <value><c>true</c> if the parameter is not signed; otherwise, <c>false</c>.</value>
        public bool BU
        {
            get
            {
                return (_format & (int)FormatMask.BU) != 0;
            }
        }

        /// <summary>
        /// Copies every decoded flag onto the file parameter. Negative flags such as NR, NV and NC
        /// are inverted so the parameter stores the positive sense, which FromParameter inverts
        /// back.
        /// </summary>
        internal static void UpdateParameterAttributesFromFormat(FenveZa.Parameters.ParameterFile.Parameter p, ParameterFormat fmt)
        {
            p.Writeable = fmt.Writable;
            p.Readable = !fmt.NotReadable;
            p.DisplayFormat = fmt.DisplayFormat;
            p.PseudoReadOnly = fmt.PsuedoReadOnly;
            p.Filtered = fmt.Filtered;
            p.Destination = fmt.Destination;
            p.VariableRange = fmt.VariableMax;
            p.Visible = !fmt.NotVisible;
            p.Cloneable = !fmt.NotClonable;
            p.NoDefault = fmt.NoDefault;
            p.Protected = fmt.Protected;
            p.RatingDepedent = fmt.RatingDependant;
            p.UnitId = fmt.Units;
            p.Precision = fmt.DecimalPlaces;
            // The BU bit is overloaded: for a Logic parameter it carries the default value (set
            // means 1), for any other type it means unsigned. A Logic parameter therefore never
            // has Signed set here.
            if (p.Type == FenveZa.Parameters.ParameterType.Logic)
            {
                p.Default = (FenveZa.Parameters.Values.PValue)fmt.BU;
            }
            else
            {
                p.Signed = !fmt.BU;
            }
        }

        /// <summary>
        /// Reads a parameter format from the supplied parameter p.
        /// </summary>
        /// <param name="p">The parameter.</param>
        /// <returns></returns>
        public static ParameterFormat FromParameter(FenveZa.Parameters.IParameter p)
        {
            int result = 0;
            if (p.Writeable)
            {
                result |= (int)FormatMask.W;
            }
            if (!p.Readable)
            {
                result |= (int)FormatMask.NR;
            }
            if (p.PseudoReadOnly)
            {
                result |= (int)FormatMask.PR;
            }
            if (p.Filtered)
            {
                result |= (int)FormatMask.FI;
            }
            if (p.Destination)
            {
                result |= (int)FormatMask.DE;
            }
            if (p.VariableRange)
            {
                result |= (int)FormatMask.VM;
            }
            if (!p.Visible)
            {
                result |= (int)FormatMask.NV;
            }
            if (!p.Cloneable)
            {
                result |= (int)FormatMask.NC;
            }
            if (p.NoDefault)
            {
                result |= (int)FormatMask.ND;
            }
            if (p.Protected)
            {
                result |= (int)FormatMask.PT;
            }
            if (p.RatingDepedent)
            {
                result |= (int)FormatMask.RA;
            }
            // Each field is shifted into place and then masked, so an out-of-range value is
            // truncated rather than spilling into neighbouring bits; for example a precision of 17
            // (0x11) is stored as 1.
            result |= ((p.DisplayFormat << (int)FormatMask.DisplayFormatShift) & (int)FormatMask.DFX);
            result |= ((p.UnitId << (int)FormatMask.UnitsShift) & (int)FormatMask.UNITSX);
            result |= ((p.Precision << (int)FormatMask.DecimalPlacesShift) & (int)FormatMask.DPX);
            // BU is set when a Logic parameter defaults to 1, or when a parameter of any other type
            // is unsigned.
            if ((p.Type == FenveZa.Parameters.ParameterType.Logic) ? (p.Default == (FenveZa.Parameters.Values.PValue)1m) : !p.Signed)
            {
                result |= (int)FormatMask.BU;
            }
            return new ParameterFormat(result);
        }

        /// <summary>
        /// Creates a readable view of the parameter format.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Entries are listed in bit order, with the multi-bit fields shown as numbers; every
            // entry but the last ends with a comma.
            StringBuilder sb = new StringBuilder();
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
            sb.AppendFormat("DPOS:{0},", DecimalPlaces);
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
            sb.AppendFormat("DisplayFormat:{0},", DisplayFormat);
            sb.AppendFormat("Units:{0}", Units);
            return sb.ToString();
        }
    }
}
