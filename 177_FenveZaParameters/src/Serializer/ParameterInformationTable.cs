using System.Collections.Generic;
using FenveZa.Parameters.ExtensionMethods;
using FenveZa.Parameters.Internal;
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters.Serializer
{
    /// <summary>
    /// Reads the parameter table of a basic database menu: a count byte, then for each parameter
    /// its number (1 byte) and a 3-byte <see cref="ParameterInformationTableItem"/>. The item's
    /// attribute location indexes the attribute table for the value's byte size, whose entries are
    /// a format table index (1 byte), the default, minimum and maximum (each of the value's size),
    /// the string index (2 bytes when 16-bit string indexes are allowed, else 1), then the array
    /// size and the handler (2 bytes each) when the database allows them. The format table holds
    /// 4-byte <see cref="ParameterInformationTableItemFormat"/> values. For a string (mnemonic)
    /// parameter the string index selects a string pointer, an offset into the string table
    /// where a count byte is followed by that many value/caption entries.
    /// </summary>
    internal static class ParameterInformationTable
    {
        public static IReadOnlyList<Parameter> Parse(IParameterDatabase database, int tableOffset, int menuNumber)
        {
            var parameters = new List<Parameter>();
            byte[] db = database.Database;
            int offset = tableOffset;
            int count = db[offset++];

            for (int i = 0; i < count; i++)
            {
                int parameterNumber = db[offset++];
                var item = new ParameterInformationTableItem(db, ref offset);
                var attributes = ReadAttributes(database, item);

                if (attributes != null)
                {
                    var parameter = CreateParameter(menuNumber, parameterNumber, item.BitSize, attributes.Format,
                        attributes.Default, attributes.Minimum, attributes.Maximum);
                    parameter.MnemonicCaptionList = attributes.Mnemonics;
                    parameters.Add(parameter);
                }
            }

            return parameters;
        }

        /// <summary>
        /// Builds a parameter from its database definition; its value is its default.
        /// </summary>
        internal static Parameter CreateParameter(int menuNumber, int parameterNumber, int bitSize,
            ParameterInformationTableItemFormat format, PValue defaultValue, PValue minimum, PValue maximum)
        {
            var parameter = new Parameter(menuNumber, parameterNumber, defaultValue)
            {
                Size = bitSize,
                Type = bitSize == 1 ? ParameterType.Bit : (format.StringParameter ? ParameterType.Enum : ParameterType.Numeric)
            };

            ParameterInformationTableItemFormat.UpdateParameter(parameter, format);
            parameter.Default = defaultValue;
            parameter.Minimum = minimum;
            parameter.Maximum = maximum;
            return parameter;
        }

        private static ParameterInformationTableItemAttributes ReadAttributes(IParameterDatabase database, ParameterInformationTableItem item)
        {
            int valueSize = item.BitSize <= 8 ? 1 : item.BitSize / 8;
            int tableOffset = database.GetAttributeTableOffset(valueSize);

            if (item.BitSize == 0 || tableOffset == 0)
            {
                return null;
            }

            int entrySize = 1 + (3 * valueSize) + (database.StringParameters16BitAllowed ? 2 : 1)
                + (database.ArraysOfParametersAllowed ? 2 : 0) + (database.ParameterHandlersAllowed ? 2 : 0);
            byte[] db = database.Database;
            int offset = tableOffset + (item.AttributeLocation * entrySize);
            var format = new ParameterInformationTableItemFormat((int)db.ReadUInt32(database.FormatTableOffset + (4 * db[offset++])));
            var attributes = new ParameterInformationTableItemAttributes
            {
                Format = format,
                Default = ReadValue(db, ref offset, valueSize, format),
                Minimum = ReadValue(db, ref offset, valueSize, format),
                Maximum = ReadValue(db, ref offset, valueSize, format),
                StringIndex = database.StringParameters16BitAllowed ? db.ReadUInt16(ref offset) : db[offset++]
            };

            if (database.ArraysOfParametersAllowed)
            {
                attributes.ArraySize = db.ReadUInt16(ref offset);
            }

            if (database.ParameterHandlersAllowed)
            {
                attributes.Handler = db.ReadUInt16(ref offset);
            }

            if (format.StringParameter)
            {
                attributes.Mnemonics = ReadMnemonics(database, attributes.StringIndex);
            }

            return attributes;
        }

        private static PValue ReadValue(byte[] db, ref int offset, int valueSize, ParameterInformationTableItemFormat format)
        {
            switch (valueSize)
            {
                case 1:
                    return format.UnsignedToPValue((uint)db[offset++]);
                case 2:
                    return format.UnsignedToPValue(db.ReadUInt16(ref offset));
                case 4:
                    return format.UnsignedToPValue(db.ReadUInt32(ref offset));
                default:
                    ulong high = db.ReadUInt32(ref offset);
                    return format.UnsignedToPValue((high << 32) | db.ReadUInt32(ref offset));
            }
        }

        private static List<IEnum> ReadMnemonics(IParameterDatabase database, int stringIndex)
        {
            var mnemonics = new List<IEnum>();
            byte[] db = database.Database;
            int offset = database.StringTableOffset + db.ReadUInt16(database.StringPointerOffset + (2 * stringIndex));
            int count = db[offset++];

            for (int i = 0; i < count; i++)
            {
                var (value, caption) = db.ExtractStringId(ref offset);
                mnemonics.Add(new Values.Enum(value, caption));
            }

            return mnemonics;
        }
    }
}
