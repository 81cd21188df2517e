using System;
using System.Linq;
using System.IO;
using FenveZa.Parameters.ParameterFile;
using FenveZa.Parameters.Values;
using FenveZa.Parameters;

namespace FenveZa.Services.Parameters.Gt8ParameterFile
{
    /// <summary>
    /// Old Parameter.Import/Export style GT8 file format, with simplified record layout.
    /// </summary>
    class MacroParameterRecord : ParameterRecord
    {
        /// <summary>
        /// Constructor for deserialisation.
        /// </summary>
        public MacroParameterRecord()
        {
        }

        /// <summary>
        /// Constructor for serialisation.
        /// </summary>
        /// <param name="p">The parameter.</param>
        public MacroParameterRecord(IParameter p)
        {
            this.Menu = p.MenuNumber;
            this.Parameter = p.Number;
            // Negative values are stored from the signed fixed-point form and others from the
            // unsigned form; either way only the low 32 bits are written by Serialize.
            this.Value = (double)p.Value < 0 ? (ulong)p.Value.FixedPointValue : (ulong)p.Value.UnsignedFixedPointValue;
        }

        /// <summary>
        /// Create a MacroParameterRecord by deserialising from the supplied reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        public static MacroParameterRecord Deserialize(BinaryReader reader)
        {
            // Record layout is a byte menu, a byte parameter and a 32-bit value, six bytes in all,
            // with no size or format data.
            MacroParameterRecord result = new MacroParameterRecord();
            result.Menu = reader.ReadByte();
            result.Parameter = reader.ReadByte();
            result.Value = reader.ReadUInt32();
            return result;
        }

        /// <summary>
        /// Serialises this parameter record to my memory stream.
        /// </summary>
        /// <param name="writer">The destination BinaryWriter.</param>
        public override void Serialize(BinaryWriter writer, ParameterRecord previousParameter)
        {
            writer.Write((byte)Menu);
            writer.Write((byte)Parameter);
            // Casting to int keeps only the low 32 bits, matching the ReadUInt32 in Deserialize.
            writer.Write((int)Value);
        }

        /// <summary>
        /// Gets this record as a compatible parameter.
        /// </summary>
        public FenveZa.Parameters.ParameterFile.Parameter AsParameter
        {
            get
            {
                FenveZa.Parameters.ParameterFile.Parameter result = new FenveZa.Parameters.ParameterFile.Parameter(
                    Menu, Parameter, ValueAsPValue(0, true));
                result.Size = 32;
                return result;
            }
        }

        /// <summary>
        /// Converts the parameter record to a pvalue.
        /// </summary>
        /// <returns></returns>
        public PValue ValueAsPValue(int precision, bool signed)
        {
            // Values above int.MaxValue are read as two's-complement negatives when signed; for
            // example 0xFFFFFFFF becomes -1. Unsigned, or small enough, values are kept as they
            // are.
            if (!signed || (Value <= int.MaxValue))
            {
                return new PValue(Value, precision, ValueStatus.Valid);
            }
            return new PValue((int)Value, precision);
        }

        /// <summary>
        /// Creates a readable view of the parameter format.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return string.Format("Parameter {0:d2}.{1:d3}; Value={2}", Menu, Parameter, Value);
        }
    }
}
