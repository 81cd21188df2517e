/*
 * Holds one parameter of a binary record stream (menu, parameter number, the raw value as unsigned
 * bits, its width in bytes and a ParameterFormat) and converts it to and from BinaryReader and
 * BinaryWriter streams and to a Parameter. Each record starts with a byte whose low four bits give
 * the width and whose top two bits say the menu and number follow on from the previous record, or
 * that the format is copied from it. Deserialize and Serialize must therefore be called in stream
 * order with the record before passed in. A leading zero byte ends the stream. ValueAsPValue reads
 * the stored bits as signed or unsigned at the stored width, chosen by Format.BU.
 */
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters.Raw.Rpf
{
    using System;
    using System.IO;

    /// <summary>
    /// Raw RPF data for a parameter.
    /// </summary>
    /// <seealso cref="RawParameterRecord" />
    public class RpfParameterRecord : RawParameterRecord
    {
        /// <summary>
        /// These are the flag bits of the leading byte. Bits 0x30 must be clear, and the low nibble
        /// holds the width in bytes.
        /// </summary>
        private const int FollowOnParameterFlag = 0x80;
        private const int FollowOnFormatFlag = 0x40;

        /// <summary>
        /// Gets the format.
        /// </summary>
        public ParameterFormat Format { get; private set; }

        /// <summary>
        /// Gets the data size in bytes (1, 2, 4 or 8 = 8, 16, 32 or 64bit).
        /// </summary>
        public byte Size { get; private set; }

        /// <summary>Returns the Reg file record as a P/Load <see cref="PValue"/>.</summary>
        public override PValue ValueAsPValue
        {
            get
            {
                // Any Size other than 1, 2, 4 or 8 returns this 0. An OverflowException thrown
                // while building the value is swallowed and also gives 0.
                PValue value = 0M;

                try
                {
                    switch (this.Size)
                    {
                        case 1:
                            if (this.Format.DecimalPlaces == 0)
                            {
                                // BU true reads the low byte as unsigned, otherwise as signed, so
                                // a stored 0xFF gives 255 with BU set and -1 without.
                                value = this.Format.BU ? new PValue((byte)this.Value) : new PValue((sbyte)this.Value);
                            }
                            else
                            {
                                value = this.Format.BU
                                    ? new PValue((byte)this.Value, this.Format.DecimalPlaces)
                                    : new PValue((sbyte)this.Value, this.Format.DecimalPlaces);
                            }

                            break;

                        case 2:
                            if (this.Format.DecimalPlaces == 0)
                            {
                                value = this.Format.BU ? new PValue((ushort)this.Value) : new PValue((short)this.Value);
                            }
                            else
                            {
                                value = this.Format.BU
                                    ? new PValue((ushort)this.Value, this.Format.DecimalPlaces)
                                    : new PValue((short)this.Value, this.Format.DecimalPlaces);
                            }

                            break;

                        case 4:
                            if (this.Format.DecimalPlaces == 0)
                            {
                                value = this.Format.BU ? new PValue((uint)this.Value)
                                    : new PValue((int)this.Value);
                            }
                            else
                            {
                                value = this.Format.BU ? new PValue((uint)this.Value, this.Format.DecimalPlaces)
                                    : new PValue((int)this.Value, this.Format.DecimalPlaces);
                            }

                            break;

                        case 8:
                            if (this.Format.DecimalPlaces == 0)
                            {
                                // At 8 bytes the unsigned value is used as is, or reinterpreted as
                                // a long for the signed case.
                                value = this.Format.BU
                                    ? new PValue(this.Value)
                                    : new PValue((long)this.Value);
                            }
                            else
                            {
                                value = this.Format.BU
                                    ? new PValue(this.Value, this.Format.DecimalPlaces)
                                    : new PValue((long)this.Value, this.Format.DecimalPlaces);
                            }

                            break;
                    }
                }
                catch (OverflowException)
                {
                }

                return value;
            }
        }

        /// <summary>
        /// Gets the record as a valid parameter.
        /// </summary>
        public override Parameter AsParameter
        {
            get
            {
                // Size in bytes times 8 gives the parameter size in bits, the reverse of the
                // constructor's mapping, so 4 becomes 32.
                Parameter parameter = new Parameter(this.Menu, this.Parameter, this.ValueAsPValue) { Size = this.Size * 8 };
                ParameterFormat.UpdateParameterAttributesFromFormat(parameter, this.Format);
                return parameter;
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RpfParameterRecord()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RpfParameterRecord"/> class.
        /// </summary>
        /// <param name="p">The source parameter.</param>
        public RpfParameterRecord(IParameter p)
            : this(p, p.Value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RpfParameterRecord"/> class.
        /// </summary>
        /// <param name="p">The source parameter.</param>
        /// <param name="value">The source parameter value.</param>
        public RpfParameterRecord(IParameter p, PValue value)
        {
            this.Menu = p.MenuNumber;
            this.Parameter = p.Number;
            // Negative values are kept as the two's-complement bits of their fixed-point value, so
            // -1 at no decimal places becomes 0xFFFFFFFFFFFFFFFF. All other values use the
            // unsigned fixed-point value.
            this.Value = (double)value < 0d ? (ulong)value.FixedPointValue : value.UnsignedFixedPointValue;

            // p.Size is in bits and maps to bytes; a 1-bit parameter still takes one byte.
            switch (p.Size)
            {
                case 32:
                    this.Size = 4;
                    break;

                case 16:
                    this.Size = 2;
                    break;

                case 1:
                case 8:
                    this.Size = 1;
                    break;

                case 64:
                    this.Size = 8;
                    break;

                // A negative value has its high bits set, so here it exceeds UInt32.MaxValue and
                // gets 8 bytes. For example, an unlisted size of 24 with value -1 gives Size 8.
                default:
                    // Default to 32bit (4 bytes) unless value is too big to fit.
                    this.Size = this.Value > UInt32.MaxValue ? (byte)8 : (byte)4;
                    break;
            }

            this.Format = ParameterFormat.FromParameter(p);
        }

        /// <summary>
        /// Deserializes the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="previousParameter">The previous parameter.</param>
        /// <returns>A parameter record.</returns>
        public static RpfParameterRecord Deserialize(BinaryReader reader, RawParameterRecord previousParameter)
        {
            RpfParameterRecord record = new RpfParameterRecord();

            // First byte has basic flags for the param.
            byte first = reader.ReadByte();

            // A zero leading byte is the end marker, and null tells the caller to stop reading.
            if (first == 0)
            {
                return null;
            }

            bool followOnParameter = (first & FollowOnParameterFlag) != 0;
            bool followOnFormat = (first & FollowOnFormatFlag) != 0;

            // Bits 4 and 5 are unused.
            if ((first & 0x30) != 0)
            {
                // Such a byte is rejected before anything more is read from the stream.
                throw new InvalidOperationException("Deserialisation failed as parameter record has unexpected flags set.");
            }

            // Lowest 4 bits are data size.
            record.Size = (byte)(first & 0xF);

            // A follow-on record takes the previous record's menu and the next parameter number.
            // The previous record may be of any RawParameterRecord type here.
            if (followOnParameter)
            {
                if (previousParameter != null)
                {
                    record.Menu = previousParameter.Menu;
                    record.Parameter = previousParameter.Parameter + 1;
                }
                else
                {
                    throw new InvalidOperationException("Deserialisation failed as parameter record indicated it was a follow-on parameter but no previous parameter record was supplied.");
                }
            }
            else
            {
                // Otherwise menu and parameter are two 16-bit values in BinaryReader's
                // little-endian order.
                record.Menu = reader.ReadUInt16();
                record.Parameter = reader.ReadUInt16();
            }

            if (!followOnFormat)
            {
                // The format is a 32-bit integer unless inherited. Inheriting requires the
                // previous record to be an RpfParameterRecord, not just any record.
                record.Format = new ParameterFormat(reader.ReadInt32());
            }
            else
            {
                // Take the format from the last parameter.
                if (!(previousParameter is RpfParameterRecord gen3PreviousParameter))
                {
                    throw new InvalidOperationException("Deserialisation failed as parameter record indicated it inherited format data from previous parameter but there wasn't one.");
                }

                record.Format = gen3PreviousParameter.Format;
            }

            // Read the value from the stream.
            switch (record.Size)
            {
                // Values are zero-extended into the unsigned Value; sign is applied later by
                // ValueAsPValue.
                case 1:
                    record.Value = reader.ReadByte();
                    break;
                case 2:
                    record.Value = reader.ReadUInt16();
                    break;
                case 4:
                    record.Value = reader.ReadUInt32();
                    break;
                case 8:
                    record.Value = reader.ReadUInt64();
                    break;
                default: // Seek on for the unsupported 3-byte.
                    // The stream is moved past Size bytes before the throw, leaving it just after
                    // this record's value; this needs a seekable stream.
                    reader.BaseStream.Seek(record.Size, SeekOrigin.Current);
                    throw new InvalidOperationException("Deserialisation failed as parameter record has an unsupported data size of " + record.Size);
            }

            return record;
        }

        /// <summary>
        /// Serialises the object to the specified <see cref="BinaryWriter"/>.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="previousParameter">The previous parameter.</param>
        public override void Serialize(BinaryWriter writer, RawParameterRecord previousParameter)
        {
            // Only the follow-on parameter flag is used when writing. The format flag is never
            // set, so the 32-bit format below is always written in full.
            if (previousParameter != null && previousParameter.Menu == this.Menu && previousParameter.Parameter == this.Parameter - 1)
            {
                writer.Write((byte)(this.Size | FollowOnParameterFlag));
            }
            else
            {
                // Records built from an IParameter or returned by Deserialize never have Size 0.
                // This matters because a 0 here is read back as the end marker.
                writer.Write(this.Size);
                writer.Write((ushort)this.Menu);
                writer.Write((ushort)this.Parameter);
            }

            writer.Write(this.Format.Format);

            // The value is written at its width, and signed and unsigned casts of the same width
            // write the same bits. Any other Size writes no value at all.
            if (this.Size == 1)
            {
                writer.Write((byte)this.Value);
            }
            else if (this.Size == 2)
            {
                writer.Write((short)this.Value);
            }
            else if (this.Size == 4)
            {
                writer.Write((int)this.Value);
            }
            else if (this.Size == 8)
            {
                writer.Write((long)this.Value);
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
            // Menu is padded to two digits and parameter to three, so menu 1 parameter 5 shows as
            // 01.005. The format is shown as eight hex digits.
            return $"Parameter {this.Menu:d2}." + $"{this.Parameter:d3}; Size={this.Size}; Value={this.Value}; Format=0x{this.Format.Format:X8} ({this.Format})";
        }
    }
}
