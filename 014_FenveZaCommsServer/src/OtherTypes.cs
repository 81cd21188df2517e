/*
 * Models the identifiers and values that the comms server exchanges in binary frames, and converts
 * them to and from byte layouts. FileAccessMode packs two flags and a mode into one byte, and
 * FileAttributeValue decodes one tagged file attribute. ParameterID addresses a parameter under
 * one of several schemes, and for each scheme its NumberOfTxBytes agrees with what ToBytes writes
 * and FromBytes reads. ParameterValue is a tagged value whose DataType picks the one property
 * holding data. Its ToBytes writes only the payload, while one CreateValue overload reads a
 * leading type byte first. ParameterValueAndStatus and ParameterWithType wrap a decoded value with
 * a status, decimal places and units, and scale it through ParameterValue.ToDecimal.
 */
using System;
using System.Linq;
using System.Text;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Holds the flags and mode of a file access request and converts them to and from one byte:
    /// bit 7 is NonBlocking, bit 6 is Relative and the low bits carry Mode.
    /// </summary>
    public class FileAccessMode
    {

        public bool NonBlocking { get; set; }
        public bool Relative { get; set; }

        public T_FILE_MODE Mode { get; set; }
        /// <summary>
        /// Defaults to a blocking, non-relative read.
        /// </summary>
        public FileAccessMode()
        {
            this.NonBlocking = false;
            this.Relative = false;
            Mode = T_FILE_MODE.READ;
        }

        /// <summary>
        /// ORs the flag bits over the mode value. For example, NonBlocking with a mode whose value
        /// is 2 gives 0x80 | 0x02 = 0x82.
        /// </summary>
        public byte ToByte()
        {
            byte frame = 0;
            if (NonBlocking) frame |= 0x80;
            if (Relative)    frame |= 0x40;

            frame |= (byte)Mode;
            return frame;
        }

        /// <summary>
        /// Reverses ToByte, but keeps only the low four bits for Mode and ignores bits 4 and 5, so
        /// a round trip preserves Mode only when its value is 0..15. For 0xC3, both flags are set
        /// and Mode takes the value 3.
        /// </summary>
        public static FileAccessMode FromByte(byte B)
        {
            FileAccessMode result = new FileAccessMode();
            if ((B & 0x80) != 0) result.NonBlocking = true;
            if ((B & 0x40) != 0) result.Relative = true;

            int mode = B & 0x0f;
            result.Mode = (T_FILE_MODE)mode;
            return result;
        }
    }

    /// <summary>
    /// One decoded file attribute: AttribType says which single property was filled in, and the
    /// others keep their defaults.
    /// </summary>
    public class FileAttributeValue
    {
        public T_FILE_ATTRIBUTE_TYPE AttribType { get; set; }
        public int FileLength { get; set; }
        public bool FileIntegrity { get; set; }
        public int CRC32 { get; set; }
        public FAT32Attrib Attrib { get; set; }
        public uint CDate { get; set; }
        public uint MDate { get; set; }
        /// <summary>
        /// Reads a one-byte attribute type at From, then the payload for that type, and leaves From
        /// after what was consumed so the caller can parse the next item. No bounds are checked.
        /// </summary>
        public static FileAttributeValue FromBytes(byte[] Frame, ref int From)
        {

            FileAttributeValue v = new FileAttributeValue();
            v.AttribType = (T_FILE_ATTRIBUTE_TYPE)Frame[From++];
            // An attribute type with no case here consumes only the type byte and returns a value
            // whose payload properties are all at their defaults.
            switch (v.AttribType)
            {
                case T_FILE_ATTRIBUTE_TYPE.ATTRIB:
                    v.Attrib = FAT32Attrib.FromByte(Frame[From++]);
                    break;

                case T_FILE_ATTRIBUTE_TYPE.CDATE:
                    uint cdate;
                    ByteManipulators.FromBigEndianBytesUINT32(Frame, ref From, out cdate);
                    v.CDate = cdate;
                    break;

                case T_FILE_ATTRIBUTE_TYPE.CRC32:
                    int crc;
                    ByteManipulators.FromBigEndianBytesINT32(Frame, ref From, out crc);
                    v.CRC32 = crc;
                    break;

                case T_FILE_ATTRIBUTE_TYPE.FILE_LENGTH:
                    int fileLength;
                    ByteManipulators.FromBigEndianBytesINT32(Frame, ref From, out fileLength);
                    v.FileLength = fileLength;
                    break;

                case T_FILE_ATTRIBUTE_TYPE.INTEGRITY:
                    // Only a byte of exactly 1 counts as intact; any other value gives false.
                    v.FileIntegrity = (Frame[From++] == 1);
                    break;

                case T_FILE_ATTRIBUTE_TYPE.MDATE:
                    uint mdate;
                    ByteManipulators.FromBigEndianBytesUINT32(Frame, ref From, out mdate);
                    v.MDate = mdate;
                    break;
            }

            return v;
        }

    }

    // A parameter ID consists of a menu, a parameter number and an optional Slot number.
    //  An addressing scheme (see below) can also be specified. The standard and CANOpen addressing schemes
    // use the menu/parameter or CANOpen index/subindex numbers directly. In the slot-specific
    // addressing scheme the slot number must be appended after the slot, menu and parameters numbers. In the
    // parameter block addressing scheme, the menu number, starting parameter number and parameter count
    // numbers must be appended after the menu and parameter numbers.
    public class ParameterID
    {
        /// <summary>
        /// Backing fields let the setters range-check. _blockCount stays 0 unless the ID is built
        /// as a parameter block.
        /// </summary>
        private int _nullDataCount;
        private int _blockCount;

        /// <summary>
        /// Upper bounds enforced by the BlockCount and NullDataCount setters. They keep both counts
        /// within the single byte that ToBytes writes for them.
        /// </summary>
        private const int MaxBlockCount = 100;
        private const int MaxNullDataCount = 254;

        public const int DriveOption = 0;


        /// <summary>
        /// Chooses which of the properties below are meaningful, and how the ID is encoded,
        /// compared and printed.
        /// </summary>
        public T_PARAMETER_ADDRESSING_SCHEME AddressingScheme { get; set; }
        //slot network parameters

        // Slot number. Must be 0 for drive options. 1..4 for non-specific addressing before EmbeddedVersion 48.00.00, 0..1 for non-specific
        // addressing from EmbeddedVersion 48.00.00, options A..D, or -1 for all slots
        public int Slot { get; set; }

        public int Menu { get; set; }
        public int Parameter { get; set; }

        /// <summary>
        /// Index and SubIndex are used only under CANOPEN_OD. The other factories and constructors
        /// leave them at 0.
        /// </summary>
        public int Index { get; set; }

        public int SubIndex { get; set; }


        /// <summary>
        /// Throws ArgumentOutOfRangeException for counts outside 1..MaxBlockCount, so a block set
        /// through this setter names at least one parameter.
        /// </summary>
        public int BlockCount
        {
            get { return _blockCount; }
            set
            {
                if (value < 1 || value > MaxBlockCount)
                    throw new ArgumentOutOfRangeException("value");

                _blockCount = value;
            }
        }

        /// <summary>
        /// Accepts 0..MaxNullDataCount; any other value throws ArgumentOutOfRangeException.
        /// </summary>
        public int NullDataCount
        {
            get { return _nullDataCount; }
            set
            {
                if (value < 0 || value > MaxNullDataCount)
                    throw new ArgumentOutOfRangeException("value");

                _nullDataCount = value;
            }
        }

        /// <summary>
        /// Gives standard addressing with Slot 0.
        /// </summary>
        public ParameterID(int menu, int parameter)
            : this(0, menu, parameter, T_PARAMETER_ADDRESSING_SCHEME.STANDARD)
        {
        }

        public ParameterID(int menu, int parameter, T_PARAMETER_ADDRESSING_SCHEME addressingScheme)
            : this(0, menu, parameter, addressingScheme)
        {
        }

        /// <summary>
        /// Supplying a slot selects slot-specific addressing.
        /// </summary>
        public ParameterID(int slot, int menu, int parameter)
            : this(slot, menu, parameter, T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC)
        {
        }


        public ParameterID(int slot, int menu, int parameter, T_PARAMETER_ADDRESSING_SCHEME addressingScheme)
        {
            Slot = slot;
            Menu = menu;
            Parameter = parameter;
            AddressingScheme = addressingScheme;
        }

        /// <summary>
        /// Starts from a standard ID and switches it to block addressing. The initializer sets
        /// BlockCount through its checked setter, so a count of 0 or above 100 throws before any ID
        /// is returned.
        /// </summary>
        public static ParameterID ParameterBlock(int menu, int parameter, int count)
        {
            return new ParameterID(menu, parameter)
            {
                BlockCount = count,
                AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK
            };
        }

        /// <summary>
        /// Builds an ID with Slot, Menu and Parameter at 0, whose only content is the null count.
        /// The setter rejects counts outside 0..254.
        /// </summary>
        public static ParameterID Null(int nullCount)
        {
            return new ParameterID(0, 0)
            {
                AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.NULL,
                NullDataCount = nullCount
            };
        }

        /// <summary>
        /// Menu and Parameter stay 0; only Index and SubIndex carry the address.
        /// </summary>
        public static ParameterID CANDictionaryObject(int index, int subindex)
        {
            return new ParameterID(0, 0)
            {
                AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD,
                Index = index,
                SubIndex = subindex
            };
        }

        /// <summary>
        /// Gives the number of bytes ToBytes writes for the current scheme. Menu and parameter take
        /// two bytes each (4), and a slot or block count adds one (5). A null ID is just its count
        /// byte (1), and a CANopen object is a two-byte index plus a subindex byte (3).
        /// PARAMETER_BLOCK_ELEMENT and schemes without a case report 0.
        /// </summary>
        internal int NumberOfTxBytes
        {
            get
            {
                switch (AddressingScheme)
                {
                    case T_PARAMETER_ADDRESSING_SCHEME.STANDARD:
                        return 4;
                    case T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC:
                    case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK:
                        return 5;
                    case T_PARAMETER_ADDRESSING_SCHEME.NULL:
                        return 1;
                    case T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD:
                        return 3;
                    default:
                        return 0;
                }
            }
        }

        //only called inside Comms Server where speed is critical and the length of the frame
        //is pre-checked, so that parsing doesn't need to check for length errors.
        internal void ToBytes(byte[] frame, ref int from)
        {
            // Writes the address at from and advances from past it, with no length check. The
            // frame must already have NumberOfTxBytes free at from. A scheme with no case throws
            // NotSupportedException.
            switch (AddressingScheme)
            {
                case T_PARAMETER_ADDRESSING_SCHEME.STANDARD:
                    ByteManipulators.ToBigEndianBytesINT16(frame, ref from, Menu);
                    ByteManipulators.ToBigEndianBytesINT16(frame, ref from, Parameter);
                    break;
                case T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC:
                    // A negative slot, such as -1 for all slots, is sent as 0xFF. Convert.ToByte
                    // throws OverflowException for a slot above 255.
                    frame[from++] = Convert.ToByte(Slot < 0 ? 0xFF : Slot);
                    ByteManipulators.ToBigEndianBytesINT16(frame, ref from, Menu);
                    ByteManipulators.ToBigEndianBytesINT16(frame, ref from, Parameter);

                    break;
                case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK:
                    ByteManipulators.ToBigEndianBytesINT16(frame, ref from, Menu);
                    ByteManipulators.ToBigEndianBytesINT16(frame, ref from, Parameter);
                    // BlockCount is limited to 1..100 by its setter, so it fits in one byte.
                    frame[from++] = Convert.ToByte(BlockCount);
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.NULL:
                    if (NullDataCount > MaxNullDataCount)
                    {
                        throw new InvalidOperationException("NullDataCount is excessively large.");
                    }

                    frame[from++] = (byte)NullDataCount;
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD:
                    ByteManipulators.ToBigEndianBytesINT16(frame, ref from, Index);
                    // The index takes two bytes and the subindex one. A negative subindex is sent
                    // as 0xFF, and Convert.ToByte throws OverflowException for a subindex above
                    // 255.
                    frame[from++] = Convert.ToByte(SubIndex < 0 ? 0xFF : SubIndex);
                    break;

                // A block element carries no address bytes, which matches its NumberOfTxBytes of
                // 0.
                case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK_ELEMENT:
                    break;
                default:
                    throw new NotSupportedException("Addressing scheme is not supported");

            }
        }

        /// <summary>
        /// Reads the address layout that ToBytes writes for the given scheme and advances from past
        /// it. The scheme is passed in rather than read from the frame, and a scheme with no case
        /// throws NotSupportedException.
        /// </summary>
        internal static ParameterID FromBytes(byte[] frame, ref int from, T_PARAMETER_ADDRESSING_SCHEME addressingScheme)
        {
            ParameterID ID = null;

            switch (addressingScheme)
            {
                case T_PARAMETER_ADDRESSING_SCHEME.STANDARD:
                    int Menu;
                    int Parameter;

                    ByteManipulators.FromBigEndianBytesINT16(frame, ref from, out Menu);
                    ByteManipulators.FromBigEndianBytesINT16(frame, ref from, out Parameter);
                    // The two-argument constructor marks the ID as STANDARD with Slot 0.
                    ID = new ParameterID(Menu, Parameter);

                    break;
                case T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC:
                    // The slot byte reads as 0..255, and the three-argument constructor marks the
                    // ID as slot-specific.
                    byte Slot = frame[from++];
                    ByteManipulators.FromBigEndianBytesINT16(frame, ref from, out Menu);
                    ByteManipulators.FromBigEndianBytesINT16(frame, ref from, out Parameter);
                    ID = new ParameterID(Slot, Menu, Parameter);
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK:
                    int BlockCount;

                    ByteManipulators.FromBigEndianBytesINT16(frame, ref from, out Menu);
                    ByteManipulators.FromBigEndianBytesINT16(frame, ref from, out Parameter);
                    // The block count is read as one byte, as ToBytes writes it, so this case
                    // consumes the five bytes reported by NumberOfTxBytes. A count outside 1..100
                    // makes the BlockCount setter throw.
                    BlockCount = frame[from++];
                    ID = ParameterBlock(Menu, Parameter, BlockCount);

                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.NULL:
                    ID = new ParameterID(0, 0, 0, T_PARAMETER_ADDRESSING_SCHEME.NULL);
                    // The setter throws for a count byte of 255, since it accepts at most 254.
                    ID.NullDataCount = frame[from++];
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK_ELEMENT:
                    // Consumes no bytes, which matches ToBytes.
                    ID = new ParameterID(0, 0, 0, T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK_ELEMENT);

                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD:
                    // Reads the index from two big-endian bytes and the subindex from one byte,
                    // as ToBytes writes them.
                    UInt16 Index;
                    // The unsigned read keeps indexes above 0x7FFF positive.
                    ByteManipulators.FromBigEndianBytesUINT16(frame, ref from, out Index);
                    int subIndex = frame[from++];
                    ID = ParameterID.CANDictionaryObject(Index, subIndex);

                    break;
                default:
                    throw new NotSupportedException("Parameter addressing scheme not supported");
            }

            return ID;
        }
        /// <summary>
        /// Delegates to the typed overload. An obj that is not a ParameterID becomes null there and
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as ParameterID);
        }

        /// <summary>
        /// Equal IDs must share a scheme; after that, only the fields that scheme uses are
        /// compared. For example, two STANDARD IDs with the same menu and parameter are equal even
        /// when their Slot values differ. Block elements, and schemes without a case, equal any
        /// other ID of the same scheme.
        /// </summary>
        public bool Equals(ParameterID other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
                return true;

            if (other.AddressingScheme != this.AddressingScheme)
                return false;

            switch (AddressingScheme)
            {
                case T_PARAMETER_ADDRESSING_SCHEME.NULL:
                    return other.NullDataCount == NullDataCount;
                case T_PARAMETER_ADDRESSING_SCHEME.STANDARD:
                    return other.Menu == this.Menu && other.Parameter == this.Parameter;
                case T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC:
                    return other.Slot == this.Slot && other.Menu == this.Menu && other.Parameter == this.Parameter;
                case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK:
                    // Compares the starting menu and parameter as well as the block count.
                    return other.Menu == this.Menu && other.Parameter == this.Parameter && other.BlockCount == this.BlockCount;
                case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK_ELEMENT:
                    return true;
                case T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD:
                    return other.Index == this.Index && other.SubIndex == this.SubIndex;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Mixes Slot, Menu and Parameter with the multiplier 397; unchecked lets the product wrap
        /// rather than throw. For Slot 0, Menu 1 and Parameter 2: 0*397^1 = 1, then 1*397^2 = 399.
        /// Index, SubIndex and the block and null counts do not enter the hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = Slot;
                result = (result * 397) ^ Menu;
                result = (result * 397) ^ Parameter;

                return result;
            }
        }

        /// <summary>
        /// Formats by scheme. Menu 1 parameter 2 prints as 01.002, with slot 3 as 3.01.002, and as
        /// a block of 5 as 01.002#5. A null count of 4 prints as NULL#4, and CANopen index 4120
        /// with subindex 1 as 0x1018.1. Other schemes give an empty string.
        /// </summary>
        public override string ToString()
        {
            switch (AddressingScheme)
            {
                case T_PARAMETER_ADDRESSING_SCHEME.STANDARD:
                    return String.Format("{0:d2}.{1:d3}", Menu, Parameter);
                case T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC:
                    return String.Format("{0}.{1:d2}.{2:d3}", Slot, Menu, Parameter);
                case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK:
                    return String.Format("{0:d2}.{1:d3}#{2}", Menu, Parameter, BlockCount);
                case T_PARAMETER_ADDRESSING_SCHEME.NULL:
                    return String.Format("NULL#{0}", NullDataCount);
                case T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD:
                    return String.Format("0x{0:X}.{1}", Index, SubIndex);
                default:
                    return String.Empty;
            }
        }
    }

    /// <summary>
    /// Pairs a parameter address with a value and the number of decimal places used to scale that
    /// value.
    /// </summary>
    public class ParameterIDAndValueAndDPs
    {
        public ParameterID ParameterID { get; set; }
        public ParameterValue Value { get; set; }
        public int DecimalPlaces { get; set; }

        /// <summary>
        /// Scales the raw value by DecimalPlaces, so an INT32 value of 1500 with one decimal place
        /// reads as 150.0.
        /// </summary>
        public decimal DecimalValue
        {
            get { return Value.ToDecimal(DecimalPlaces); }
        }

        public ParameterIDAndValueAndDPs(ParameterID parameterId, ParameterValue value, int decimalPlaces)
        {
            ParameterID = parameterId;
            Value = value;
            DecimalPlaces = decimalPlaces;
        }

        /// <summary>
        /// A shortcut that builds a standard-addressed ID and an INT32 value.
        /// </summary>
        public ParameterIDAndValueAndDPs(int menu, int parameter, int value, int decimalPlaces)
        {
            ParameterID = new ParameterID(menu, parameter);
            Value = new ParameterValue(value);
            DecimalPlaces = decimalPlaces;
        }

        /// <summary>
        /// Equal only when address, value and decimal places all match; each part uses its own
        /// Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            ParameterIDAndValueAndDPs Other = obj as ParameterIDAndValueAndDPs;

            return (Other != null) && ParameterID.Equals(Other.ParameterID) && Value.Equals(Other.Value) && DecimalPlaces == Other.DecimalPlaces;
        }

    }


    /// <summary>
    /// A tagged value: DataType says which data property holds the value, and the rest keep their
    /// defaults. INT8, INT16 and INT32 share INTData, and UINT8, UINT16 and UINT32 share UINTData.
    /// </summary>
    public class ParameterValue
    {
        /// <summary>
        /// Each of these four factories gives the same result as the constructor taking the same
        /// argument type.
        /// </summary>
        public static ParameterValue CreateINT32Value(int value)
        {
            return new ParameterValue()
            {
                INTData = value,
                DataType = T_PARAMETER_ACCESS_DATA.INT32_TYPE
            };
        }

        public static ParameterValue CreateUINT32Value(uint value)
        {
            return new ParameterValue()
            {
                UINTData = value,
                DataType = T_PARAMETER_ACCESS_DATA.UINT32_TYPE
            };
        }

        public static ParameterValue CreateINT64Value(Int64 value)
        {
            return new ParameterValue()
            {
                INT64Data = value,
                DataType = T_PARAMETER_ACCESS_DATA.INT64_TYPE
            };
        }

        public static ParameterValue CreateUINT64Value(UInt64 value)
        {
            return new ParameterValue()
            {
                UINT64Data = value,
                DataType = T_PARAMETER_ACCESS_DATA.UINT64_TYPE
            };
        }

        /// <summary>
        /// Selects which property below is meaningful. Changing it does not convert the data
        /// already stored.
        /// </summary>
        public T_PARAMETER_ACCESS_DATA DataType { get; set; }
        public bool BOOLEANData { get; set; }

        public int INTData { get; set; }

        public uint UINTData { get; set; }
        public Int64 INT64Data { get; set; }
        public UInt64 UINT64Data { get; set; }
        public Single SINGLEData { get; set; }
        public Double DOUBLEData { get; set; }
        public string STRINGData { get; set; }
        public int STRING_IDData { get; set; }
        /// <summary>
        /// May be null, in which case ToBytes writes a zero length.
        /// </summary>
        public Byte[] STRING_OCTETData { get; set; }

        /// <summary>
        /// Values of different DataType never compare equal, even when they hold the same number;
        /// otherwise only the property for that type is compared. Single and Double use Equals,
        /// under which NaN equals NaN.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ParameterValue == false)
                return false;

            ParameterValue value = obj as ParameterValue;
            if (DataType != value.DataType)
                return false;

            switch (DataType)
            {
                case T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE:
                    return BOOLEANData.Equals(value.BOOLEANData);
                case T_PARAMETER_ACCESS_DATA.INT8_TYPE:
                case T_PARAMETER_ACCESS_DATA.INT16_TYPE:
                case T_PARAMETER_ACCESS_DATA.INT32_TYPE:
                    return INTData.Equals(value.INTData);
                case T_PARAMETER_ACCESS_DATA.UINT8_TYPE:
                case T_PARAMETER_ACCESS_DATA.UINT16_TYPE:
                case T_PARAMETER_ACCESS_DATA.UINT32_TYPE:
                    return UINTData.Equals(value.UINTData);

                case T_PARAMETER_ACCESS_DATA.INT64_TYPE:
                    return INT64Data.Equals(value.INT64Data);
                case T_PARAMETER_ACCESS_DATA.UINT64_TYPE:
                    return UINT64Data.Equals(value.UINT64Data);

                case T_PARAMETER_ACCESS_DATA.SINGLE_TYPE:
                    return SINGLEData.Equals(value.SINGLEData);
                case T_PARAMETER_ACCESS_DATA.DOUBLE_TYPE:
                    return DOUBLEData.Equals(value.DOUBLEData);

                case T_PARAMETER_ACCESS_DATA.STRING_OCTET_TYPE:
                    // Both arrays must be present and hold the same bytes in the same order.
                    return STRING_OCTETData != null && value.STRING_OCTETData != null && STRING_OCTETData.SequenceEqual(value.STRING_OCTETData);
                case T_PARAMETER_ACCESS_DATA.STRING_ID_TYPE:
                    return STRING_IDData.Equals(value.STRING_IDData);
                default:
                    {
                        // STRING_TYPE lands here and is compared by its text.
                        return ToString().Equals(value.ToString());
                    }
            }
        }

        /// <summary>
        /// Renders only the property that DataType selects. Types without a case, such as
        /// T_DATE_TIME_STRUCT, give an empty string.
        /// </summary>
        public override string ToString()
        {
            switch (DataType)
            {
                case T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE:
                    return BOOLEANData.ToString();

                case T_PARAMETER_ACCESS_DATA.INT8_TYPE:
                case T_PARAMETER_ACCESS_DATA.INT16_TYPE:
                case T_PARAMETER_ACCESS_DATA.INT32_TYPE:
                    return INTData.ToString();
                case T_PARAMETER_ACCESS_DATA.UINT8_TYPE:
                case T_PARAMETER_ACCESS_DATA.UINT16_TYPE:
                case T_PARAMETER_ACCESS_DATA.UINT32_TYPE:
                    return UINTData.ToString();

                case T_PARAMETER_ACCESS_DATA.INT64_TYPE:
                    return INT64Data.ToString();
                case T_PARAMETER_ACCESS_DATA.UINT64_TYPE:
                    return UINT64Data.ToString();

                case T_PARAMETER_ACCESS_DATA.SINGLE_TYPE:
                    return SINGLEData.ToString();
                case T_PARAMETER_ACCESS_DATA.DOUBLE_TYPE:
                    return DOUBLEData.ToString();

                case T_PARAMETER_ACCESS_DATA.STRING_TYPE:
                    return STRINGData;
                case T_PARAMETER_ACCESS_DATA.STRING_OCTET_TYPE:
                    {
                        // Octets print as space-separated two-digit hex; for example, bytes 1 and
                        // 171 give 01 AB, and Trim drops the trailing space.
                        StringBuilder builder = new StringBuilder();
                        foreach (byte b in STRING_OCTETData)
                        {
                            builder.Append(b.ToString("X2") + " ");
                        }

                        return builder.ToString().Trim();
                    }
                default:
                    return string.Empty;
            }
        }

        // Frame should have enough room for the value, no checking is done
        internal void ToBytes(byte[] Frame, ref int From)
        {
            // Writes only the payload for DataType and advances From past it; the type code that
            // the one-argument CreateValue reads first is not written here. A DataType with no
            // case writes nothing and leaves From unchanged.
            switch (DataType)
            {
                case T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE:
                    // Written as 1 or 0; CreateValue reads back only the low bit.
                    if (BOOLEANData == true)
                    {
                        Frame[From] = 1;
                    }
                    else
                    {
                        Frame[From] = 0;
                    }
                   From++;
                   break;

                case T_PARAMETER_ACCESS_DATA.INT8_TYPE:
                    // The double cast keeps the low byte in two's complement, so -1 is sent as
                    // 0xFF, and CreateValue's sbyte cast turns it back into -1.
                    Frame[From] = (byte)(sbyte)INTData;
                    From++;
                    break;

                case T_PARAMETER_ACCESS_DATA.UINT8_TYPE:
                    // Only the low byte of UINTData is written.
                    Frame[From] = (byte)UINTData;
                    From++;
                    break;

                case T_PARAMETER_ACCESS_DATA.INT16_TYPE:
                    ByteManipulators.ToBigEndianBytesINT16(Frame, ref From, INTData);
                    break;

                case T_PARAMETER_ACCESS_DATA.UINT16_TYPE:
                    ByteManipulators.ToBigEndianBytesUINT16(Frame, ref From, (UInt16)UINTData);
                    break;

                case T_PARAMETER_ACCESS_DATA.INT32_TYPE:
                    ByteManipulators.ToBigEndianBytesINT32(Frame, ref From, INTData);
                    break;

                case T_PARAMETER_ACCESS_DATA.UINT32_TYPE:
                    ByteManipulators.ToBigEndianBytesUINT32(Frame, ref From, UINTData);
                    break;

                case T_PARAMETER_ACCESS_DATA.INT64_TYPE:
                    ByteManipulators.ToBigEndianBytesINT64(Frame, ref From, INT64Data);
                    break;

                case T_PARAMETER_ACCESS_DATA.UINT64_TYPE:
                    ByteManipulators.ToBigEndianBytesUINT64(Frame, ref From, UINT64Data);
                    break;

                case T_PARAMETER_ACCESS_DATA.SINGLE_TYPE:
                    ByteManipulators.ToBigEndianBytesSINGLE(Frame, ref From, SINGLEData);
                    break;

                case T_PARAMETER_ACCESS_DATA.DOUBLE_TYPE:
                    ByteManipulators.ToBigEndianBytesDOUBLE(Frame, ref From, DOUBLEData);
                    break;

                case T_PARAMETER_ACCESS_DATA.STRING_TYPE:
                    // A null or empty string writes just a zero length, as the reader always
                    // expects a 2-byte length.
                    if (!string.IsNullOrEmpty(STRINGData))
                    {
                        byte[] TX_Chars = Encoding.UTF8.GetBytes(STRINGData);
                        // The length prefix counts UTF-8 bytes rather than characters, so é adds
                        // two bytes where A adds one.
                        ushort sLength = (ushort)TX_Chars.Length;
                        ByteManipulators.ToBigEndianBytesUINT16(Frame, ref From, sLength);
                        Buffer.BlockCopy(TX_Chars, 0, Frame, From, sLength);
                        From += sLength;
                    }
                    else
                    {
                        ByteManipulators.ToBigEndianBytesUINT16(Frame, ref From, 0);
                    }
                    break;
                case T_PARAMETER_ACCESS_DATA.STRING_OCTET_TYPE:

                    // A null array writes just a zero length.
                    if (STRING_OCTETData != null)
                    {
                        // A two-byte length, then the raw bytes copied unchanged.
                        ByteManipulators.ToBigEndianBytesUINT16(Frame, ref From, (UInt16)STRING_OCTETData.Length);
                        Buffer.BlockCopy(STRING_OCTETData, 0, Frame, From, STRING_OCTETData.Length);
                        From += STRING_OCTETData.Length;
                    }
                    else
                    {
                        ByteManipulators.ToBigEndianBytesUINT16(Frame, ref From, 0);
                    }
                    break;

                // Written as two big-endian bytes, as CreateValue reads them.
                case T_PARAMETER_ACCESS_DATA.STRING_ID_TYPE:
                    ByteManipulators.ToBigEndianBytesINT16(Frame, ref From, STRING_IDData);
                    break;

            } //switch
        } //ToBytes()



        /// <summary>
        /// A new value is a false BOOLEAN until DataType and a data property are set.
        /// </summary>
        public ParameterValue()
        {
            DataType = T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE;
            BOOLEANData = false;
        }
        public ParameterValue(bool value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE;
            BOOLEANData = value;
        }
        public ParameterValue(int value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.INT32_TYPE;
            INTData = value;
        }
        public ParameterValue(uint value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.UINT32_TYPE;
            UINTData = value;
        }
        public ParameterValue(Int64 value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.INT64_TYPE;
            INT64Data = value;
        }
        public ParameterValue(UInt64 value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.UINT64_TYPE;
            UINT64Data = value;
        }

        public ParameterValue(string value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.STRING_TYPE;
            STRINGData = value;
        }

        public ParameterValue(byte[] value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.STRING_OCTET_TYPE;
            STRING_OCTETData = value;
        }


        //Switching on the datatype
        internal static ParameterValue CreateValue(byte[] Frame, ref int From)
        {
            // The type code is the first byte, cast through sbyte, so codes 0x80 and above become
            // negative and match no case in the overload below.
            T_PARAMETER_ACCESS_DATA dataType = (T_PARAMETER_ACCESS_DATA)(sbyte)Frame[From++];
            return CreateValue(Frame, ref From, dataType);
        }

        /// <summary>
        /// Decodes the payload for TheDataType at From and advances From past it, with no bounds
        /// checks. A type with no case keeps the given DataType, consumes nothing, and leaves every
        /// data property at its default.
        /// </summary>
        internal static ParameterValue CreateValue(byte[] Frame, ref int From, T_PARAMETER_ACCESS_DATA TheDataType)
        {
            ParameterValue result = new ParameterValue();
            result.DataType = TheDataType;
            switch (TheDataType)
            {
                case T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE:
                    // Only bit 0 decides the flag, so 0x03 also reads as true.
                    result.BOOLEANData = (Frame[From] & 0x01) == 1;
                    From++;
                    break;

                case T_PARAMETER_ACCESS_DATA.INT8_TYPE:
                    // The sbyte cast sign-extends, so 0xFF reads as -1.
                    result.INTData = (sbyte)Frame[From];
                    From++;
                    break;
                case T_PARAMETER_ACCESS_DATA.UINT8_TYPE:
                    result.UINTData = (UInt32)(Frame[From] & 0xFF);
                    From++;
                    break;
                case T_PARAMETER_ACCESS_DATA.INT16_TYPE:
                    int iVal16;
                    ByteManipulators.FromBigEndianBytesINT16(Frame, ref From, out iVal16);
                    result.INTData = iVal16;
                    break;
                case T_PARAMETER_ACCESS_DATA.UINT16_TYPE:
                    UInt16 val16;
                    ByteManipulators.FromBigEndianBytesUINT16(Frame, ref From, out val16);
                    result.UINTData = val16;
                    break;
                case T_PARAMETER_ACCESS_DATA.INT32_TYPE:
                    Int32 iVal32;
                    ByteManipulators.FromBigEndianBytesINT32(Frame, ref From, out iVal32);
                    result.INTData = iVal32;
                    break;
                case T_PARAMETER_ACCESS_DATA.UINT32_TYPE:
                    UInt32 val32;
                    ByteManipulators.FromBigEndianBytesUINT32(Frame, ref From, out val32);
                    result.UINTData = val32;
                    break;
                case T_PARAMETER_ACCESS_DATA.INT64_TYPE:
                    Int64 iVal64;
                    ByteManipulators.FromBigEndianBytesINT64(Frame, ref From, out iVal64);
                    result.INT64Data = iVal64;
                    break;
                case T_PARAMETER_ACCESS_DATA.UINT64_TYPE:
                    UInt64 val64;
                    ByteManipulators.FromBigEndianBytesUINT64(Frame, ref From, out val64);
                    result.UINT64Data = val64;
                    break;
                case T_PARAMETER_ACCESS_DATA.SINGLE_TYPE:
                    Single fVal32;
                    ByteManipulators.FromBigEndianBytesSINGLE(Frame, ref From, out fVal32);
                    result.SINGLEData = fVal32;
                    break;

                case T_PARAMETER_ACCESS_DATA.DOUBLE_TYPE:
                    Double fVal64;
                    ByteManipulators.FromBigEndianBytesDOUBLE(Frame, ref From, out fVal64);
                    result.DOUBLEData = fVal64;
                    break;

                case T_PARAMETER_ACCESS_DATA.STRING_ID_TYPE:
                    int stVal16;
                    ByteManipulators.FromBigEndianBytesINT16(Frame, ref From, out stVal16);
                    result.STRING_IDData = stVal16;
                    break;


                case T_PARAMETER_ACCESS_DATA.STRING_TYPE:
                    {
                        UInt16 uLen;
                        ByteManipulators.FromBigEndianBytesUINT16(Frame, ref From, out uLen);
                        // A zero length gives an empty string rather than null.
                        result.STRINGData = "";
                        if (uLen > 0)
                        {
                            // Decodes uLen bytes as UTF-8, the same encoding ToBytes uses.
                            result.STRINGData = Encoding.UTF8.GetString(Frame, From, uLen);
                            From += uLen;
                        }
                    }
                    break;


                case T_PARAMETER_ACCESS_DATA.STRING_OCTET_TYPE:
                    {
                        UInt16 uLen;
                        ByteManipulators.FromBigEndianBytesUINT16(Frame, ref From, out uLen);
                        // A zero length gives an empty array, never null.
                        result.STRING_OCTETData = new byte[0];
                        if (uLen > 0)
                        {
                            byte[] bArr = new byte[uLen];
                            for (ushort i = 0; i < uLen; ++i)
                            {
                                bArr[i] = Frame[From++];
                            }
                            result.STRING_OCTETData = bArr;
                        }
                    }
                    break;

            } //switch

            return result;
        } //CreateValue(byte[], ref int)

        /// <summary>
        /// Wire codes for parameter data types. The aliases share the codes of the primary names,
        /// so any of them selects the same case in switches over this type. Enum.ToString for a
        /// shared value may return any of its names.
        /// </summary>
        public enum T_PARAMETER_ACCESS_DATA
        {
            BOOLEAN_TYPE = 0x00,
            INT8_TYPE = 0x01,
            UINT8_TYPE = 0x02,
            INT16_TYPE = 0x03,
            UINT16_TYPE = 0x04,
            INT32_TYPE = 0x05,
            UINT32_TYPE = 0x06,
            INT64_TYPE = 0x07,
            UINT64_TYPE = 0x08,
            SINGLE_TYPE = 0x14, //20
            DOUBLE_TYPE = 0x15, //21
            STRING_ID_TYPE = 0x1E, //30
            STRING_TYPE = 0x1F, //31
            STRING_OCTET_TYPE = 0x20, //32
            // Names the engineering tools (020) use.
            PACCESS_BOOL_TYPE = BOOLEAN_TYPE,
            PACCESS_UINT_TYPE = UINT32_TYPE,
            PACCESS_LONGUINT_TYPE = UINT64_TYPE,
            // Names part 123 uses; the last three are types 014 does not decode (values chosen).
            BOOLEAN = BOOLEAN_TYPE, T_BOOLEAN = BOOLEAN_TYPE,
            INTEGER8 = INT8_TYPE, INTEGER16 = INT16_TYPE, INTEGER32 = INT32_TYPE,
            UNSIGNED8 = UINT8_TYPE, UNSIGNED16 = UINT16_TYPE, UNSIGNED32 = UINT32_TYPE,
            T_INT8 = INT8_TYPE, T_INT16 = INT16_TYPE, T_SINT32 = INT32_TYPE, T_INT64 = INT64_TYPE,
            T_UINT8 = UINT8_TYPE, T_UINT16 = UINT16_TYPE, T_UINT32 = UINT32_TYPE, T_UINT64 = UINT64_TYPE,
            T_REAL32 = SINGLE_TYPE, T_REAL64 = DOUBLE_TYPE, PARAM_ACCESS_DATA_FLOATING = DOUBLE_TYPE,
            T_DATE_TIME_STRUCT = 0x21, T_BYTE_VAR = 0x22, T_BYTE_ARRAY = 0x23,
            // Names the connection manager (041) uses.
            CMP_BOOLEAN = BOOLEAN_TYPE, CMP_INT8 = INT8_TYPE, CMP_UINT8 = UINT8_TYPE, CMP_INT16 = INT16_TYPE, CMP_UINT16 = UINT16_TYPE,
            CMP_INT32 = INT32_TYPE, CMP_UINT32 = UINT32_TYPE, CMP_INT64 = INT64_TYPE, CMP_UINT64 = UINT64_TYPE,
            CMP_SINGLE = SINGLE_TYPE, CMP_DOUBLE = DOUBLE_TYPE,
            // Names the scope (039) uses.
            DOUBLE = DOUBLE_TYPE, INT8 = INT8_TYPE, INT16 = INT16_TYPE, INT32 = INT32_TYPE,
            UINT8 = UINT8_TYPE, UINT16 = UINT16_TYPE, UINT32 = UINT32_TYPE,
        }

        /// <summary>
        /// Converts to decimal, using precision as the decimal scale for the 8, 16 and 32 bit
        /// integer types only. INT32 1234 with precision 2 becomes 12.34, and -1234 is built from
        /// the magnitude 1234 with the sign flag set, giving -12.34. The decimal constructor throws
        /// ArgumentOutOfRangeException for a scale above 28. Other numeric types convert directly
        /// and ignore precision, while strings and octets give 0.
        /// </summary>
        public decimal ToDecimal(int precision)
        {
            decimal result;
            switch (DataType)
            {
                case T_PARAMETER_ACCESS_DATA.INT8_TYPE:
                case T_PARAMETER_ACCESS_DATA.INT16_TYPE:
                case T_PARAMETER_ACCESS_DATA.INT32_TYPE:
                    if (INTData >= 0)
                        result = new decimal(INTData, 0, 0, false, (byte)(precision));
                    else
                        result = new decimal(-INTData, 0, 0, true, (byte)precision);
                    break;
                case T_PARAMETER_ACCESS_DATA.UINT8_TYPE:
                case T_PARAMETER_ACCESS_DATA.UINT16_TYPE:
                case T_PARAMETER_ACCESS_DATA.UINT32_TYPE:
                    result = new decimal((int)UINTData, 0, 0, false, (byte)precision);
                    break;
                case T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE:
                    // True is 1 and false is 0, with no scaling.
                    result = BOOLEANData ? 1 : 0;
                    break;
                case T_PARAMETER_ACCESS_DATA.INT64_TYPE:
                    result = INT64Data;
                    break;
                case T_PARAMETER_ACCESS_DATA.UINT64_TYPE:
                    result = UINT64Data;
                    break;
                case T_PARAMETER_ACCESS_DATA.DOUBLE_TYPE:
                    result = (Decimal)DOUBLEData;
                    break;
                case T_PARAMETER_ACCESS_DATA.SINGLE_TYPE:
                    result = (Decimal)SINGLEData;
                    break;
                case T_PARAMETER_ACCESS_DATA.STRING_ID_TYPE:
                    result = STRING_IDData;
                    break;
                default:
                    result = new decimal();
                    break;
            } //switch

            return result;
        } //ToDecimal()
    } //class ParameterValue

    /// <summary>
    /// A decoded value together with the access status reported for it.
    /// </summary>
    public class ParameterValueAndStatus
    {
        public T_PARAMETER_ACCESS_STATUS Status { get; set; }
        public ParameterValue Value { get; set; }
        /// <summary>
        /// True for OK, OK_CLAMPED and OK_CONVERTED; any other status gives false.
        /// </summary>
        public bool OK
        {
            get { return (Status == T_PARAMETER_ACCESS_STATUS.OK || Status == T_PARAMETER_ACCESS_STATUS.OK_CLAMPED || Status == T_PARAMETER_ACCESS_STATUS.OK_CONVERTED); }
        }

        public ParameterValueAndStatus(T_PARAMETER_ACCESS_STATUS TheStatus, ParameterValue TheValue)
        {
            Status = TheStatus;
            Value = TheValue;
        } //ctor()

        /// <summary>
        /// Reads a status byte, then a type byte and payload through CreateValue, advancing From
        /// past all three. The status is cast through sbyte, so 0xFF becomes status -1.
        /// </summary>
        internal static ParameterValueAndStatus CreateValueAndStatus(byte[] Frame, ref int From)
        {
            sbyte sStatus = (sbyte)Frame[From++];
            ParameterValue v = ParameterValue.CreateValue(Frame, ref From);
            return new ParameterValueAndStatus((T_PARAMETER_ACCESS_STATUS)sStatus, v);
        }
    }

    /// <summary>
    /// A value and status with the decimal places and units needed to show it.
    /// </summary>
    public class ParameterWithType
    {
        public ParameterValueAndStatus ValueAndStatus { get; set; }
        public int DecimalPlaces { get; set; }
        /// <summary>
        /// Scales the wrapped value by DecimalPlaces through ParameterValue.ToDecimal.
        /// </summary>
        public decimal DecimalValue
        {
            get { return ValueAndStatus.Value.ToDecimal(DecimalPlaces); }
        }
        public int UnitsNumber { get; set; }
        public string CustomUnits { get; set; }

        public ParameterWithType(ParameterValueAndStatus TheValueAndStatus, int TheDecimalPlaces, int TheUnitsNumber, string TheCustomUnits)
        {
            ValueAndStatus = TheValueAndStatus;
            DecimalPlaces = TheDecimalPlaces;
            UnitsNumber = TheUnitsNumber;
            CustomUnits = TheCustomUnits;
        }
    }
}
