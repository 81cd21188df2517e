/*
 * Holds one menu's entry in a V3 menus index: a menu number, the string table of that menu's
 * parameter names, and the offset where that table was written. Write emits only the offset. The
 * menu number and the string table are not written by it, so the offset must be set before Write
 * is called.
 */
namespace FenveZa.KeypadSupport.StringDatabase.V3Schema
{
    using System;

    using FenveZa.KeypadSupport.Characters;

    internal class MenusIndexEntryV3
    {
        public MenusIndexEntryV3(IKeypadStringEncoder stringEncoder, ushort maxStringLength, CharacterMap characterMap, Blob<ushort> stringBlob)
        {
            // MenuNumber stays 0 with this constructor and the next one, so the caller must set
            // it.
            this.ParameterNamesStringTable = new StringTable(stringEncoder, maxStringLength, characterMap, stringBlob);
        }

        public MenusIndexEntryV3(IKeypadStringEncoder stringEncoder, ushort maxStringLength, CharacterMap characterMap)
        {
            // Passes null for the blob, so the string table is built without one.
            this.ParameterNamesStringTable = new StringTable(stringEncoder, maxStringLength, characterMap, null);
        }

        public MenusIndexEntryV3(byte menuNumber, StringTable parameterNamesStringTable)
        {
            if (parameterNamesStringTable == null)
            {
                throw new ArgumentNullException("parameterNamesStringTable");
            }

            this.MenuNumber = menuNumber;
            this.ParameterNamesStringTable = parameterNamesStringTable;
        }

        public byte MenuNumber { get; set; }

        public DatabaseOffset OffsetToParameterNamesTable { get; set; }

        public StringTable ParameterNamesStringTable { get; set; }

        /// <summary>
        /// Width of an id field that comes before the offset. Base entries have none; derived
        /// entries may override this.
        /// </summary>
        public virtual byte IdSize
        {
            get
            {
                return 0;
            }
        }

        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Captures the start position before writing so the caller can point at this entry.
            // Only the already-set OffsetToParameterNamesTable follows.
            DatabaseOffset offsetToStartOfEntry = new DatabaseOffset(writer.BaseStream.Position);
            this.OffsetToParameterNamesTable.Write(writer);
            return offsetToStartOfEntry;
        }
    }
}
