using FenveZa.Parameters.Values;

namespace FenveZa.Parameters.Raw.Par
{
    using System;
    using System.IO;

    /// <summary>
    /// A single parameter from A/B/CDE file.
    /// </summary>
    /// <seealso cref="FenveZa.Parameters.Raw.RawParameterRecord" />
    public class ParParameterRecord : RawParameterRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParParameterRecord"/> class.
        /// </summary>
        public ParParameterRecord()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParParameterRecord"/> class.
        /// </summary>
        /// <param name="p">The P.</param>
        public ParParameterRecord(IParameter p)
        {
            this.Menu = p.MenuNumber;
            this.Parameter = p.Number;
            this.Value = (double)p.Value < 0d ? (ulong)p.Value.FixedPointValue : p.Value.UnsignedFixedPointValue;
        }

        /// <summary>
        /// Deserializes the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>A parameter.</returns>
        public static ParParameterRecord Deserialize(BinaryReader reader)
        {
            // Record layout is 6 bytes: menu byte, parameter byte, then a 32-bit little-endian
            // value. Menu and parameter above 255 cannot be read back.
            return new ParParameterRecord
            {
                // Format is 1 byte 'Block' (menu) number, 1 byte 'parameter' number, followed by 4 bytes representing a signed dword.
                Menu = reader.ReadByte(),
                Parameter = reader.ReadByte(),
                Value = reader.ReadUInt32()
            };
        }

        /// <summary>
        /// Serialises the object to the specified <see cref="BinaryWriter" />.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="previousParameter">The previous parameter.</param>
        public override void Serialize(BinaryWriter writer, RawParameterRecord previousParameter)
        {
            // Menu and Parameter are truncated to one byte. The par format has no follow-on
            // encoding, so previousParameter is ignored.
            writer.Write((byte)this.Menu);
            writer.Write((byte)this.Parameter);
            // Only the low 32 bits of Value are written. A negative value keeps its sign through
            // the 64-bit pattern truncated to int.
            writer.Write((int)this.Value);
        }

        /// <summary>
        /// Gets the record as a valid parameter.
        /// </summary>
        public override Parameter AsParameter
        {
            get
            {
                // Note for P/Load - the .par format doesn't specifically say whether data is signed or not, it is an int.
                // P/Load will tend to assume signed unless otherwise specified, must specify size as unsigned if necessary.

                return new Parameter(this.Menu, this.Parameter, ValueAsPValue) { Size = 32 };
            }
        }

        /// <summary>Returns the Par file record as a P/Load <see cref="PValue"/>.</summary>
        public override PValue ValueAsPValue => this.ValueAsPValueWithPrecision(0);

        /// <summary><para>Returns the Par file record as a P/Load <see cref="PValue"/>.</para>
        /// <para>Ought to be a way of looking this up? There is some indication of how this is interpreted in the .par spec but no explicit definitions.
        /// For example the file could specify Parameter 1.00 of some drive... but is that referring to User Defined menu Menu 21 on the target drive?
        /// How do you know to strip off the integer part of the parameter in this case?</para>
        /// <para>OVD753 default factors and sizes indicated require forcing P/Load to treat them as signed - 0.800 PSU target voltage.
        /// Even if not the canonical way of interpretting the par values this seems as good way as any to display them and the P/Load Save DDF functionality will at least write
        /// the right value back out to a file.</para></summary>
        /// <param name="precision">The precision.</param>
        /// <param name="signed">Whether we want both an unsigned and signed value.</param>
        public PValue ValueAsPValueWithPrecision(int precision, bool signed = true)
        {
            // Values up to int.MaxValue are the same whether signed or not. Above that, with
            // signed set, the low 32 bits are read as negative, so 0xFFFFFFFF gives -1.
            if (!signed || this.Value <= int.MaxValue)
            {
                return new PValue(this.Value, precision);
            }
            else
            {
                return new PValue((int)this.Value, precision);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return $"Parameter {this.Menu:d2}.{this.Parameter:d3}; Value={this.Value}";
        }
    }
}
