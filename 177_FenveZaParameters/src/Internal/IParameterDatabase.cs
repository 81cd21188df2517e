namespace FenveZa.Parameters.Internal
{
    /// <summary>
    /// Inheritors of this interface must be thread safe.
    /// Single Table Read Process is designed to be thread safe. 
    /// </summary>
    internal interface IParameterDatabase
    {
        /// <summary>
        /// A copy of the MCI Custom Menu Table.
        /// </summary>
        byte[] Database { get; }

        /// <summary>
        /// The position in Database where the parameter data starts.
        /// </summary>
        int DatabaseStartOffset { get; }

        /// <summary>
        /// Checksum of the database.
        /// </summary>
        uint CRC { get; }

        /// <summary>
        /// The offset of the format table.
        /// </summary>
        ushort FormatTableOffset { get; }

        /// <summary>
        /// Strings shared across the database.
        /// </summary>
        StringTable GlobalStrings { get; }

        /// <summary>
        /// The database format version.
        /// </summary>
        int Version { get; }

        /// <summary>
        /// <para>Gets the offset of the attribute table of an index given and index.</para>
        /// <para>For SM-App-Lite boards, an index of zero will return the offset of the current application
        /// And index of 1 will return the offset of the application to be loaded.</para>
        /// </summary>
        /// <returns>The offset of the attribute table</returns>
        ushort GetAttributeTableOffset(int size);

        /// <summary>
        /// The offset of the string pointer table.
        /// </summary>
        ushort StringPointerOffset { get; }

        /// <summary>
        /// The offset of the string table.
        /// </summary>
        ushort StringTableOffset { get; }

        /// <summary>
        /// Format capability flags read from the database.
        /// </summary>
        bool StringParameters16BitAllowed { get; }

        bool ArraysOfParametersAllowed { get; }

        bool ParameterHandlersAllowed { get; }
    }
}
