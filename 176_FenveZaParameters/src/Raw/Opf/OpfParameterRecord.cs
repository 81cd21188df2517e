using FenveZa.Parameters.ExtensionMethods;
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters.Raw.Opf
{
    using System;
    using System.IO;

    /// <summary>
    /// A serialisable raw OPF parameter record.
    /// </summary>
    /// <seealso cref="FenveZa.Parameters.Raw.RawParameterRecord" />
    public class OpfParameterRecord : RawParameterRecord
    {
        /// <summary>
        /// Set in the first (menu) byte when the parameter number is implied as previous + 1.
        /// </summary>
        private const int FollowOnParameterFlag = 0x80;
        /// <summary>
        /// Only honoured together with FollowOnParameterFlag: format bits match the previous record
        /// and no format byte follows.
        /// </summary>
        private const int FollowOnFormatFlag = 0x40;

        /// <summary>
        /// Gets the size (in bytes WITHOUT signed flag) of the parameter data.
        /// </summary>
        private int DataSize => this.GetSizeForValue(this.Value);

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public PValue Value { get; set; }
        /// <summary>
        /// Format fields are copied by later records that inherit the format, so they must be set
        /// on every decoded record.
        /// </summary>
        private int _decimalPlaces;
        private bool _writeable;
        private bool _signed;
        /// <summary>
        /// The size code read from the stream. It can differ from DataSize, which is recomputed
        /// from the current value.
        /// </summary>
        private int _size;

        /// <summary>Returns the Par file record as a P/Load <see cref="PValue"/>.</summary>
        public override PValue ValueAsPValue => this.Value;

        /// <summary>
        /// Gets the record as a valid parameter.
        /// </summary>
        /// <returns>Gets the record as a valid parameter.</returns>
        public override Parameter AsParameter
        {
            get
            {
                // Writeable is assigned twice. The decimal count comes from the value's precision,
                // not _decimalPlaces.
                Parameter p = new Parameter(this.Menu, this.Parameter, this.Value);
                p.Writeable = this._writeable;
                p.Precision = this.Value.Precision;
                p.Signed = this._signed;
                p.Writeable = this._writeable;
                return p;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="FenveZa.Parameters.Raw.Opf.OpfParameterRecord"/> class.
        /// </summary>
        /// <param name="m">The m.</param>
        /// <param name="p">The p.</param>
        public OpfParameterRecord(int m, int p)
        {
            this.Menu = m;
            this.Parameter = p;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpfParameterRecord"/> class.
        /// </summary>
        /// <param name="p">The p.</param>
        public OpfParameterRecord(IParameter p)
            : this(p, p.Value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpfParameterRecord"/> class.
        /// </summary>
        /// <param name="p">The p.</param>
        /// <param name="value">The value.</param>
        public OpfParameterRecord(IParameter p, PValue value)
        {
            this.Menu = p.MenuNumber;
            this.Parameter = p.Number;
            this.Value = value;
            this._writeable = p.Writeable;
            this._signed = p.Signed;
            this._decimalPlaces = value.Precision;
        }

        /// <summary>
        /// Gets the size (in bytes WITHOUT signed flag) to use for a given parameter value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Data size in bytes.</returns>
        private int GetSizeForValue(PValue value)
        {
            // Size is chosen from the magnitude of the fixed-point value, so a value with decimal
            // places is sized on its scaled integer.
            ulong uVal = value.UnsignedFixedPointValue;

            // Special cases - 0 and 1 can apparently be a boolean.
            if (uVal == 0 || uVal == 1)
            {
                // Zero size is allowed only for non-negative 0 or 1, which fit in the single
                // format bit. A negative value with magnitude 1 needs a data byte.
                if ((double)value >= 0d)
                {
                    return 0;
                }
            }

            // Normal byte count items - look for small integers.
            bool negative = (double)value < 0d;
            if (uVal <= 127 || (negative && uVal == 128))
            {
                // Signed byte
                return 1;
            }

            if (uVal <= 65535 && (!negative || uVal <= 32768))
            {
                // Short
                return 2;
            }

            // Size code 3 is a 24-bit big-endian value, up to 16777215.
            if (uVal < 16777216 && (!negative || uVal <= 8388608))
            {
                // 3-byte
                return 3;
            }

            // Default - 4 bytes for full 32 bit parameter value.
            return 4;
        }

        /// <summary>
        /// Deserialises an OPF parameter record.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="previousParameter">The previous parameter.</param>
        /// <returns>The parameter record.</returns>
        public static OpfParameterRecord Deserialize(BinaryReader reader, RawParameterRecord previousParameter)
        {
            // Read the first char. 0xFF indicates the end.
            int menu = reader.ReadByte();

            // 0xFF ends the list. Menu 255 therefore cannot be encoded without the follow-on flag.
            if (menu == 0xFF)
            {
                // End of response - nothing more to read.
                return null;
            }

            // MSB 0x80 indiciates data is relative to last parameter, 0x40 indiciates data
            // format is same as previous. Mask lower 6 bits for the actual menu number.
            // [MenuMSB][Flag][UNUSED] ([Parameter])? [Flag][Writeable][Size(3)] [Value]
            // Bits 8 and 7 set = parameter number is implied and flags follow after 1 byte.
            // Bit 8 set only = parameter number + flags follow after 2 bytes.
            // Neither set = parameter number + flags + data all 3 bytes long.
            bool followOnParam = (menu & FollowOnParameterFlag) != 0;
            bool followOnFormat;
            int param;

            // Without the follow-on bit the whole byte is the menu, and the format flag is
            // ignored.
            if (followOnParam)
            {
                followOnFormat = ((menu & FollowOnFormatFlag) != 0);
                if (previousParameter != null)
                {
                    menu = previousParameter.Menu;
                    param = previousParameter.Parameter + 1;
                }
                else
                {
                    throw new InvalidOperationException("Deserialisation failed as parameter record indicated it was a follow-on parameter but no previous parameter record was supplied.");
                }
            }
            else
            {
                param = reader.ReadByte();
                followOnFormat = false;
            }

            // Format data unless we were told it's the same as the last parameter.
            bool writeable = false;
            int decimalPlaces = 0;
            int size = 0;
            bool signed = false;
            PValue initialValue = 0M;

            if (!followOnFormat)
            {
                byte rawFormatData = reader.ReadByte();
                writeable = (rawFormatData & 0x80) == 0x80;
                // Format byte: bit 7 writeable, bits 4-6 decimal places, bit 3 sign or value, bits
                // 0-2 size code.
                decimalPlaces = (rawFormatData >> 4) & 0x7;
                size = rawFormatData & 0x7;
                if (size == 0)
                {
                    // With size 0 there are no data bytes. Bit 3 is the value itself, 0 or 1,
                    // scaled by the decimal places.
                    initialValue = new PValue((rawFormatData >> 3) & 1, decimalPlaces);
                }
                else
                {
                    signed = ((rawFormatData >> 3) & 1) == 1;
                }
            }
            else
            {
                // Take the format from the last parameter.
                OpfParameterRecord gen3Param = previousParameter as OpfParameterRecord;
                if (gen3Param == null)
                {
                    throw new InvalidOperationException("Deserialisation failed as parameter record indicated it inherited format data from previous parameter but there wasn't one.");
                }

                writeable = gen3Param._writeable;
                decimalPlaces = gen3Param._decimalPlaces;
                size = gen3Param._size;
                if (size == 0)
                {
                    // An inherited zero-size format also inherits the value, because the follow-on
                    // byte has no room for it.
                    initialValue = gen3Param.Value;
                }
                else
                {
                    signed = gen3Param._signed;
                }
            }

            // Read the data - size is the value read from the stream.
            switch (size)
            {
                case 0:
                    break;

                case 1:
                    if (signed)
                    {
                        initialValue = new PValue(reader.ReadSByte(), decimalPlaces);
                    }
                    else
                    {
                        initialValue = new PValue(reader.ReadByte(), decimalPlaces);
                    }

                    break;

                case 2:
                    if (signed)
                    {
                        initialValue = new PValue(reader.ReadInt16(), decimalPlaces);
                    }
                    else
                    {
                        initialValue = new PValue(reader.ReadUInt16(), decimalPlaces);
                    }

                    break;

                case 3:
                    if (signed)
                    {
                        // 24-bit fields are big-endian, unlike the little-endian BinaryReader
                        // reads for the other sizes.
                        initialValue = new PValue(reader.ReadSigned24BE(), decimalPlaces);
                    }
                    else
                    {
                        initialValue = new PValue(reader.ReadUnsigned24BE(), decimalPlaces);
                    }

                    break;

                case 4:
                    if (signed)
                    {
                        initialValue = new PValue(reader.ReadInt32(), decimalPlaces);
                    }
                    else
                    {
                        initialValue = new PValue(reader.ReadUInt32(), decimalPlaces);
                    }

                    break;

                case 5:
                    if (signed)
                    {
                        initialValue = new PValue(reader.ReadInt64(), decimalPlaces);
                    }
                    else
                    {
                        initialValue = new PValue(reader.ReadUInt64(), decimalPlaces);
                    }

                    break;

                default:
                    throw new InvalidOperationException("Deserialisation failed as parameter record has an unsupported data size of " + size);
            }

            // Every decoded record stores its format fields, so the next record can inherit them.
            return new OpfParameterRecord(menu, param)
            {
                Value = initialValue,
                _writeable = writeable,
                _decimalPlaces = decimalPlaces,
                _signed = signed,
                _size = size
            };
        }

        /// <summary>
        /// Serialises the object to the specified <see cref="BinaryWriter"/>.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="previousParameter">The previous parameter.</param>
        public override void Serialize(BinaryWriter writer, RawParameterRecord previousParameter)
        {
            // The cast keeps only the low byte of the menu. Values of 64 and over collide with the
            // flag bits when the follow-on flag is used.
            byte menu = (byte)this.Menu;

            // Check for follow-on parameter. Must have same block(menu) number and the immediately following parameter.
            OpfParameterRecord gen3PreviousParam = previousParameter as OpfParameterRecord;
            if (gen3PreviousParam != null && gen3PreviousParam.Menu == this.Menu && gen3PreviousParam.Parameter == this.Parameter - 1)
            {
                menu |= FollowOnParameterFlag;

                // Check following flags - must be the same since they should be set while reading params
                // from a device. Also value must be zero for 0-byte integers that have no room!
                if (gen3PreviousParam.Value.Precision == this.Value.Precision && gen3PreviousParam._signed == this._signed && gen3PreviousParam._writeable == this._writeable && gen3PreviousParam.DataSize == this.DataSize)
                {
                    // A zero-size format shares its value with the previous record. Inheriting
                    // only works when both values are equal.
                    if (gen3PreviousParam.DataSize != 0 || gen3PreviousParam.Value == this.Value)
                    {
                        menu |= FollowOnFormatFlag;

                        if (this.DataSize == 0)
                        {
                            // Set the parameter value as how we're going to encode the parameter of otherwise 0 data size.
                            if (this.Value.AsBool)
                            {
                                // Bit 3 of the menu byte is set here. Deserialize does not read
                                // bit 3 from the menu byte.
                                menu |= 8;
                            }
                        }
                    }
                }
            }

            writer.Write(menu);

            // Write the parameter number unless it was implied with the flag byte.
            if ((menu & FollowOnParameterFlag) == 0)
            {
                writer.Write((byte)this.Parameter);
            }

            int dataSize = 0;
            bool signed = this._signed;

            // The format byte is written only when the format is not inherited from the previous
            // record.
            if ((menu & FollowOnFormatFlag) == 0)
            {
                // Need to send the flag data. In the case where datasize is 0 but the parameter was signed, the
                // last thing being written becomes true/false for the value so don't overwrite it.
                // Format bits are [W(1bit)][Decimals(3 bits)][Reserved(1 bit)][Size(3 bits)].
                int formatData = this._writeable ? 0x80 : 0;
                formatData |= this.Value.Precision << 4;

                // We've already decided we don't sign it if it can't be signed, so update the flag byte.
                dataSize = this.GetSizeForValue(this.Value);
                // GetSizeForValue never returns 5, so this size code is 0 to 4.
                formatData |= dataSize;

                // Check if it wants to be signed but then doesn't fit in the sign space.
                if (signed)
                {
                    long signedValue = this.Value.FixedPointValue;
                    // Clears the sign bit when the value is out of the signed range for its size.
                    // The drive then reads the same bits as unsigned, so 200 stays 200.
                    if (dataSize == 1 && signedValue > 127)
                    {
                        signed = false;
                    }
                    else if (dataSize == 2 && signedValue > 32767)
                    {
                        signed = false;
                    }
                    else if (dataSize == 3 && signedValue > 8388607)
                    {
                        signed = false;
                    }
                }

                // Indicate small parameters by the signed bit, even if the datasize is 0.
                // Either the parameter is a 0 byte integer so use the sign bit as the actual value,
                // or it's 1+ byte and indicates sign if it should be treated as signed int.
                if (dataSize > 0)
                {
                    formatData |= signed ? 0x8 : 0;
                }
                else
                {
                    formatData |= this.Value.AsBool ? 0x8 : 0;
                }

                writer.Write((byte)formatData);
            }
            else
            {
                // Assumed the correct data size and signed bit are set if formatting is the same as last parameter value.
                dataSize = gen3PreviousParam.DataSize;
            }

            // For inherited formats, signed is this record's _signed, which equals the previous
            // one by the follow-on check.
            if (!signed)
            {
                ulong uiValue = this.Value.UnsignedFixedPointValue;
                if (dataSize == 1)
                {
                    writer.Write((byte)uiValue);
                }
                else if (dataSize == 2)
                {
                    writer.Write((ushort)uiValue);
                }
                else if (dataSize == 3)
                {
                    // The 24-bit value is written big-endian to match ReadUnsigned24BE and
                    // ReadSigned24BE.
                    writer.Write24BitBE((int)uiValue);
                }
                else if (dataSize == 4)
                {
                    writer.Write((uint)uiValue);
                }
                else if (dataSize == 5)
                {
                    writer.Write(uiValue);
                }
            }
            else
            {
                long iValue = this.Value.FixedPointValue;
                if (dataSize == 1)
                {
                    writer.Write((sbyte)iValue);
                }
                else if (dataSize == 2)
                {
                    writer.Write((short)iValue);
                }
                else if (dataSize == 3)
                {
                    writer.Write24BitBE((int)iValue);
                }
                else if (dataSize == 4)
                {
                    writer.Write((int)iValue);
                }
                else if (dataSize == 5)
                {
                    writer.Write(iValue);
                }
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
            return $"Parameter {this.Menu}.{this.Parameter}={this.Value} (Size={this.DataSize}/{this._size}, Signed={this._signed}, DP={this._decimalPlaces}, W={this._writeable})";
        }
    }
}
