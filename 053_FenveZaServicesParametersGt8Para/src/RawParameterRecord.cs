/*
 * Reads and writes one GT8 parameter record in a variable-size binary layout and converts it to a
 * Parameter. Deserialize reads a size byte whose top two bits say whether the menu/parameter
 * numbers and the format word come from the previous record, then reads a 1, 2, 4 or 8 byte value.
 * Serialize writes the same layout, using the follow-on parameter flag when this record is the
 * next parameter in the same menu as the previous one. The IParameter constructors choose the byte
 * size from the parameter's bit size and build the format word with ParameterFormat.FromParameter.
 * AsParameter goes the other way, decoding Value and copying the format attributes back. Records
 * are read and written in sequence, each given the record before it.
 */
using System;
using System.Linq;
using System.IO;
using FenveZa.Parameters.ParameterFile;
using FenveZa.Parameters.Values;
using FenveZa.Parameters;

namespace FenveZa.Services.Parameters.Gt8ParameterFile
{
    /// <summary>
    /// GT8 "raw" native format parameter file record. Supports different record sizes, variable formats, bit size etc.
    /// </summary>
    class RawParameterRecord : ParameterRecord
    {
        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>The format.</value>
        public ParameterFormat Format { get; private set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        public byte Size { get; private set; }

        /// <summary>
        /// Narrows the stored ulong to the record's byte size and reads it as signed unless BU is
        /// set, using DecimalPlaces as precision. For example, Size 1 with Value 0xFF gives -1 when
        /// BU is clear and 255 when BU is set.
        /// </summary>
        internal PValue ValueAsPValue
        {
            get
            {
                PValue result = (PValue)0m;
                try
                {
                    // Any size other than 1, 2, 4 or 8 matches no case and leaves the result at 0.
                    switch (Size)
                    {
                        case 1:
                            // With zero decimal places the precision-less constructors are used;
                            // otherwise the narrowed value is widened to int and given the
                            // precision.
                            if (Format.DecimalPlaces == 0)
                            {
                                result = Format.BU == true ? new PValue((byte)Value) : new PValue((sbyte)Value);
                            }
                            else
                            {
                                result = Format.BU == true ? new PValue((int)(byte)Value, Format.DecimalPlaces) : new PValue((int)(sbyte)Value, Format.DecimalPlaces);
                            }
                            break;

                        case 2:
                            if (Format.DecimalPlaces == 0)
                            {
                                result = Format.BU == true ? new PValue((ushort)Value) : new PValue((short)Value);
                            }
                            else
                            {
                                result = Format.BU == true ? new PValue((int)(ushort)Value, Format.DecimalPlaces) : new PValue((int)(short)Value, Format.DecimalPlaces);
                            }
                            break;

                        case 4:
                            if (Format.DecimalPlaces == 0)
                            {
                                // Unsigned 32-bit values are passed as uint with an explicit Valid
                                // status. Signed values go through (int), so 0xFFFFFFFF becomes
                                // -1.
                                result = Format.BU == true ? new PValue((uint)Value, 0, ValueStatus.Valid) : new PValue((int)Value);
                            }
                            else
                            {
                                result = Format.BU == true ? new PValue((uint)Value, Format.DecimalPlaces, ValueStatus.Valid) : new PValue((int)Value, Format.DecimalPlaces);
                            }
                            break;

                        case 8:
                            // The 8-byte case always passes DecimalPlaces, even when it is zero.
                            // The signed branch reinterprets the bits through (long), so
                            // 0xFFFFFFFFFFFFFFFF becomes -1.
                            result = Format.BU == true ? new PValue(Value, Format.DecimalPlaces, ValueStatus.Valid) : new PValue((long)Value, Format.DecimalPlaces, ValueStatus.Valid);
                            break;
                    }
                }
                catch (OverflowException)
                {
                    // The value cannot be represented, so the record is left with a value of 0.
                }
                return result;
            }
        }

        /// <summary>
        /// Gets this record as a compatible parameter.
        /// </summary>
        public FenveZa.Parameters.ParameterFile.Parameter AsParameter
        {
            get
            {
                FenveZa.Parameters.ParameterFile.Parameter result = new FenveZa.Parameters.ParameterFile.Parameter(
                    Menu, Parameter, ValueAsPValue);
                // Size counts bytes, while Parameter.Size counts bits, so a 4-byte record becomes
                // 32.
                result.Size = Size * 8;
                // Copies the flags, units, precision and either signedness or, for Logic
                // parameters, the default from the format word.
                ParameterFormat.UpdateParameterAttributesFromFormat(result, Format);
                return result;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawParameterRecord"/> class. This constructor is required for deserialization - do not use.
        /// </summary>
        public RawParameterRecord()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawParameterRecord"/> class. Use this for creation from panel.
        /// </summary>
        /// <param name="p">The parameter.</param>
        public RawParameterRecord(IParameter p)
            : this(p, p.Value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawParameterRecord"/> class. Use this for creation from panel.
        /// </summary>
        /// <param name="p">The parameter.</param>
        /// <param name="value">The value.</param>
        public RawParameterRecord(IParameter p, PValue value)
        {
            Menu = p.MenuNumber;
            Parameter = p.Number;
            // The value is held as raw bits in a ulong. The sign is recovered later from the BU
            // flag in ValueAsPValue.
            Value = value.AsULong;
            // Maps the parameter's bit size to a byte count. 1-bit (logic) and 8-bit parameters
            // both take one byte.
            switch (p.Size)
            {
                case 32:
                    Size = 4;
                    break;

                case 16:
                    Size = 2;
                    break;

                case 1:
                case 8:
                    Size = 1;
                    break;

                case 64:
                    Size = 8;
                    break;

                default:
                    // For an unrecognised bit size, the value alone picks the width. For example,
                    // 0xFFFFFFFF gives 4 bytes and 0x100000000 gives 8.
                    Size = Value <= 0xFFFFFFFF ? (byte)4 : (byte)8;
                    break;
            }

            Format = ParameterFormat.FromParameter(p);
        }

        /// <summary>
        /// Create a RawParameterRecord by deserialising from the supplied reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        public static RawParameterRecord Deserialize(BinaryReader reader, ParameterRecord previousParameter)
        {
            RawParameterRecord result = new RawParameterRecord();
            // Size byte layout: bit 7 is follow-on parameter, bit 6 is follow-on format, bits 4
            // and 5 must be clear, and the low four bits hold the value's byte count.
            byte sizeInfo = reader.ReadByte();
            bool followOnParameter = (sizeInfo & FollowOnParameterFlag) != 0;
            bool followOnFormat = (sizeInfo & FollowOnFormatFlag) != 0;
            if ((sizeInfo & 0x30) != 0)
            {
                throw new InvalidOperationException("Deserialisation failed as parameter record has unexpected flags set.");
            }
            result.Size = (byte)(sizeInfo & 0x0F);
            if (followOnParameter)
            {
                if (previousParameter != null)
                {
                    result.Menu = previousParameter.Menu;
                    // A follow-on record stores no numbers. It is the previous record's menu with
                    // the next parameter number.
                    result.Parameter = previousParameter.Parameter + 1;
                }
                else
                {
                    throw new InvalidOperationException("Deserialisation failed as parameter record indicated it was a follow-on parameter but no previous parameter record was supplied.");
                }
            }
            else
            {
                // Menu and parameter are two 16-bit fields, little-endian as BinaryReader reads
                // them.
                result.Menu = reader.ReadUInt16();
                result.Parameter = reader.ReadUInt16();
            }
            if (!followOnFormat)
            {
                result.Format = new ParameterFormat(reader.ReadInt32());
            }
            else
            {
                // Inheriting the format requires the previous record to be a RawParameterRecord. A
                // MacroParameterRecord or null has no format word to copy.
                if (previousParameter is RawParameterRecord)
                {
                    result.Format = ((RawParameterRecord)previousParameter).Format;
                }
                else
                {
                    throw new InvalidOperationException("Deserialisation failed as parameter record indicated it inherited format data from previous parameter but there wasn't one.");
                }
            }

            // Each width is read zero-extended into Value.
            switch (result.Size)
            {
                case 1:
                    result.Value = reader.ReadByte();
                    break;

                case 2:
                    result.Value = reader.ReadUInt16();
                    break;

                case 4:
                    result.Value = reader.ReadUInt32();
                    break;

                case 8:
                    result.Value = reader.ReadUInt64();
                    break;

                default:
                    // skip value as it'll be garbage
                    reader.BaseStream.Seek(result.Size, SeekOrigin.Current);
                    throw new InvalidOperationException("Deserialisation failed as parameter record has an unsupported data size of " + result.Size);
            }
            return result;
        }

        /// <summary>
        /// Bit masks within the size byte, shared by Deserialize and Serialize.
        /// </summary>
        const int FollowOnParameterFlag = 0x80;

        const int FollowOnFormatFlag = 0x40;

        /// <summary>
        /// Serialises this parameter record to my memory stream.
        /// </summary>
        /// <param name="writer">The destination BinaryWriter.</param>
        public override void Serialize(BinaryWriter writer, ParameterRecord previousParameter)
        {
            // Mirrors the follow-on rule in Deserialize. For example, after 3.10 a record 3.11
            // writes only the size byte with 0x80 set, whereas the first record or any gap writes
            // full numbers.
            if ((previousParameter != null) && (previousParameter.Menu == this.Menu) && (previousParameter.Parameter == (this.Parameter - 1)))
            {
                writer.Write((byte)(Size | FollowOnParameterFlag));
            }
            else
            {
                writer.Write(Size);
                writer.Write((ushort)Menu);
                writer.Write((ushort)Parameter);
            }
            // The format word is written for every record, since this method never sets the
            // follow-on format flag.
            writer.Write(Format.Format);
            if (Size == 1)
            {
                // Each cast keeps only the low Size bytes, matching the read widths in
                // Deserialize. The signed casts write the same bytes as unsigned ones would.
                writer.Write((byte)Value);
            }
            else if (Size == 2)
            {
                writer.Write((short)Value);
            }
            else if (Size == 4)
            {
                writer.Write((int)Value);
            }
            else if (Size == 8)
            {
                // A size outside 1, 2, 4 and 8 writes no value bytes.
                writer.Write((long)Value);
            }
        }

        /// <summary>
        /// Creates a readable view of the parameter format.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Menu is padded to two digits and parameter to three, so menu 3 parameter 7 shows as
            // 03.007.
            return string.Format("Parameter {0:d2}.{1:d3}; Size={2}; Value={3}; Format={4}; ",
                Menu, Parameter, Size, Value, Format);
        }
    }
}
