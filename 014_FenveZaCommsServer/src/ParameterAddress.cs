/*
 * Describes where a drive parameter lives under one of several addressing schemes and converts it
 * to and from bytes. Public constructors and static factories build addresses in code. The
 * internal constructor parses one from a byte array at a ref offset. ToBytes writes the same
 * layout back: a scheme byte, then that scheme's fields, with 16-bit numbers passed through
 * ByteManipulators.SwapByteOrder. Fields a scheme does not use are left null or zero.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ParameterAddress
    {

        /// <summary>
        /// Slot-specific address: the slot is serialised as one byte, ahead of menu and parameter.
        /// </summary>
        public ParameterAddress(int slot, int menu, int parameter) : this(T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC, slot, menu, parameter, null) { }
        public ParameterAddress(int menu, int parameter) : this(T_PARAMETER_ADDRESSING_SCHEME.STANDARD, null, menu, parameter, null) { }
        public ParameterAddress(string variable) : this(T_PARAMETER_ADDRESSING_SCHEME.VARIABLE, null, null, null, variable) { }
        public ParameterAddress() : this(T_PARAMETER_ADDRESSING_SCHEME.NULL, null, null, null, null) { }

        private int _blockCount;
        private int _nullDataCount;

        /// <summary>
        /// Upper bounds enforced by the BlockCount and NullDataCount setters; the null count is
        /// written as a single byte, so its limit stays inside one byte.
        /// </summary>
        private const int MaxBlockCount = 100;
        private const int MaxNullDataCount = 254;

        /// <summary>
        /// Starts from a standard menu/parameter address and then switches the scheme. BlockCount
        /// goes through its checked setter, so a count below 0 or above 100 makes this factory
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        public static ParameterAddress ParameterBlock(int menu, int parameter, int count)
        {
            return new ParameterAddress(menu, parameter)
            {
                AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK,
                BlockCount = count
            };
        }

        /// <summary>
        /// A block element carries no fields and serialises to the scheme byte alone.
        /// </summary>
        public static ParameterAddress ParameterBlockElement()
        {
            return new ParameterAddress
            {
                AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK_ELEMENT
            };
        }

        /// <summary>
        /// nullCount must be 0–254 or the setter throws; ToBytes writes it as one byte after the
        /// scheme byte.
        /// </summary>
        public static ParameterAddress Null(int nullCount)
        {
            return new ParameterAddress
            {
                AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.NULL,
                NullDataCount = nullCount,
            };
        }

        /// <summary>
        /// Built on the NULL default and then switched. ToBytes later requires both Index and
        /// SubIndex, writing Index as two bytes and SubIndex as one, so a SubIndex above 255 loses
        /// its high bits.
        /// </summary>
        public static ParameterAddress CANOpenDictionaryObject(int index, int subindex)
        {
            return new ParameterAddress
                       {
                           AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD,
                           Index = index,
                           SubIndex = subindex,
                       };
        }

        /// <summary>
        /// Every public constructor funnels here. The factories then adjust the result with object
        /// initialisers, which can reach the private setters because they run inside the class.
        /// </summary>
        private ParameterAddress(T_PARAMETER_ADDRESSING_SCHEME scheme, int? slot, int? menu, int? parameter, string variable)
        {
            AddressingScheme = scheme;
            Slot = slot;
            Menu = menu;
            Parameter = parameter;
            VariableName = variable;
        }

        public T_PARAMETER_ADDRESSING_SCHEME AddressingScheme { get; private set; }

        public int? Menu { get; private set; }

        public int? Parameter { get; private set; }

        public int? Slot { get; private set; }

        public int BlockCount
        {
            get { return _blockCount; }
            set
            {
                // The parsing constructor feeds a 16-bit count read from the data, so a value of
                // 150 or a negative one throws here.
                if (value < 0 || value > MaxBlockCount)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _blockCount = value;
            }
        }

        public int NullDataCount
        {
            get { return _nullDataCount; }
            set
            {
                // The parsing constructor reads one byte into this, so 255 is the only byte value
                // this check rejects.
                if (value < 0 || value > MaxNullDataCount)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _nullDataCount = value;
            }
        }

        public String VariableName { get; private set; }

        public int? Index { get; private set; }
        public int? SubIndex { get; private set; }

        /// <summary>
        /// Reads the scheme byte at from and then that scheme's fields, leaving from just past the
        /// last byte consumed so the caller can parse what follows. Fields the scheme lacks are set
        /// to null or zero.
        /// </summary>
        internal ParameterAddress(byte[] data, ref int from)
        {
            AddressingScheme = (T_PARAMETER_ADDRESSING_SCHEME)data[from++];
            switch (AddressingScheme)
            {
                case T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC:
                    Slot = data[from++];
                    // Two bytes are read with BitConverter.ToInt16 and passed through
                    // SwapByteOrder, the reverse of the path ToBytes uses; BitConverter throws if
                    // fewer than two bytes remain.
                    Menu = ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from));
                    from += 2;
                    Parameter = ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from));
                    from += 2;
                    
                    VariableName = null;
                    BlockCount = 0;
                    NullDataCount = 0;
                    Index = null;
                    SubIndex = null;
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.STANDARD:
                    Slot = null;
                    Menu = ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from));
                    from += 2;
                    Parameter = ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from));
                    from += 2;
                    
                    VariableName = null;
                    BlockCount = 0;
                    NullDataCount = 0;
                    Index = null;
                    SubIndex = null;
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.VARIABLE:
                    string variableName;
                    // from is passed by ref, so the helper decides how far the offset moves past
                    // the name.
                    ByteManipulators.FromBigEndianBytesSTRING(data, ref from, out variableName);
                    
                    Slot = null;
                    Menu = null;
                    Parameter = null;
                    VariableName = variableName;
                    BlockCount = 0;
                    NullDataCount = 0;
                    Index = null;
                    SubIndex = null;
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK:
                    Slot = null;
                    Menu = ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from));
                    from += 2;
                    Parameter = ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from));
                    from += 2;
                    // The count goes through the BlockCount setter, so a value outside 0–100
                    // throws ArgumentOutOfRangeException after from has already moved past it.
                    BlockCount = ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from));
                    from += 2;
                    VariableName = null;
                    NullDataCount = 0;
                    Index = null;
                    SubIndex = null;
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.NULL:
                    NullDataCount = data[from++];
                    Slot = null;
                    Menu = null;
                    Parameter = null;
                    VariableName = null;
                    Index = null;
                    SubIndex = null;
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK_ELEMENT:
                    Slot = null;
                    Menu = null;
                    Parameter = null;
                    VariableName = null;
                    BlockCount = 0;
                    NullDataCount = 0;
                    Index = null;
                    SubIndex = null;
                    break;
                case T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD:
                    Index = ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from));
                    from += 2;
                    // A CANopen address takes 3 bytes after the scheme byte: a 16-bit index and a
                    // one-byte subindex.
                    SubIndex = data[from++];

                    Slot = null;
                    Menu = null;
                    Parameter = null;
                    VariableName = null;
                    BlockCount = 0;
                    NullDataCount = 0;
                    break;
                default:
                    // from has already moved past the unrecognised scheme byte when this throws.
                    throw new ArgumentOutOfRangeException("data", "AddressingScheme is not a recognised value");
            }
        }

        /// <summary>
        /// Sizes written: STANDARD 5 bytes, SLOT_SPECIFIC 6, PARAMETER_BLOCK 7, NULL 2, CANOPEN_OD
        /// 4, PARAMETER_BLOCK_ELEMENT 1, and VARIABLE 3 plus the name's UTF-8 length.
        /// </summary>
        internal byte[] ToBytes()
        {
            var data = new List<byte> { (byte)AddressingScheme };
            
            switch (AddressingScheme)
            {
                case T_PARAMETER_ADDRESSING_SCHEME.STANDARD:
                    // Casting a null Menu or Parameter to short throws InvalidOperationException,
                    // and values outside the short range wrap: 70000 becomes 4464.
                    data.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder((short)Menu)));
                    data.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder((short)Parameter)));
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC:
                    // Only the low byte of Slot is kept; a null Slot throws
                    // InvalidOperationException.
                    data.Add((byte)Slot);
                    data.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder((short)Menu)));
                    data.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder((short)Parameter)));
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK:
                    data.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder((short)Menu)));
                    data.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder((short)Parameter)));
                    data.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder((short)BlockCount)));
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.VARIABLE:
                    // A big-endian length then the UTF-8 bytes, as the parsing constructor reads
                    // it. A null VariableName throws.
                    var name = System.Text.Encoding.UTF8.GetBytes(VariableName);
                    data.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder((ushort)name.Length)));
                    data.AddRange(name);
                    break;

                case T_PARAMETER_ADDRESSING_SCHEME.NULL:
                    data.Add((byte)NullDataCount);
                    break;
                case T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD:
                    // Only this scheme checks its fields up front; in the others, a missing field
                    // surfaces as an exception from the nullable cast.
                    if (Index == null || SubIndex == null)
                    {
                        throw new InvalidOperationException(
                            "CANOpen Addressing Scheme requires an Index and SubIndex");
                    }
                    data.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder((short)Index)));
                    data.Add((byte)SubIndex);
                    break;
                case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_BLOCK_ELEMENT:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return data.ToArray();
        }
    }
}
