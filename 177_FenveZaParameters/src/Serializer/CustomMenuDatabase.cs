using System.Collections.Generic;
using FenveZa.Parameters.ExtensionMethods;
using FenveZa.Parameters.Internal;

namespace FenveZa.Parameters.Serializer
{
    /// <summary>
    /// A custom menu table: version (2 bytes), CRC (4 bytes) and a parameter count (1 byte),
    /// then for each parameter its number (1 byte), its <see cref="ParameterInformationTableItemFormat"/>
    /// (4 bytes), its size in bits (1 byte) and its default, minimum and maximum (4 bytes each).
    /// </summary>
    internal class CustomMenuDatabase
    {
        public CustomMenuDatabase(byte[] database, int offset, int menuNumber)
        {
            Version = database.ReadUInt16(ref offset);
            CRC = database.ReadUInt32(ref offset);

            var parameters = new List<Parameter>();
            int count = database[offset++];

            for (int i = 0; i < count; i++)
            {
                int parameterNumber = database[offset++];
                var format = new ParameterInformationTableItemFormat((int)database.ReadUInt32(ref offset));
                int bitSize = database[offset++];
                var defaultValue = format.UnsignedToPValue(database.ReadUInt32(ref offset));
                var minimum = format.UnsignedToPValue(database.ReadUInt32(ref offset));
                var maximum = format.UnsignedToPValue(database.ReadUInt32(ref offset));

                parameters.Add(ParameterInformationTable.CreateParameter(menuNumber, parameterNumber, bitSize, format,
                    defaultValue, minimum, maximum));
            }

            Parameters = parameters;
        }

        public int Version { get; }

        public uint CRC { get; }

        public IReadOnlyList<Parameter> Parameters { get; }
    }
}
