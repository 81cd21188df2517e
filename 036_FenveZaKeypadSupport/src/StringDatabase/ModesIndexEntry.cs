/*
 * Pairs a mode number with the string table of its parameter names, and writes a record holding
 * the mode byte followed by that table's offset. ModesIndex writes the table first and sets
 * OffsetToParameterNamesTable from the result, so Write depends on that property already being
 * set.
 */
using System;
using FenveZa.KeypadSupport.Characters;

namespace FenveZa.KeypadSupport.StringDatabase
{
    internal class ModesIndexEntry
    {
        public ModesIndexEntry(IKeypadStringEncoder stringEncoder, ushort maxStringLength, CharacterMap characterMap, Blob<ushort> stringBlob)
        {
            this.ParameterNamesStringTable = new StringTable(stringEncoder, maxStringLength, characterMap, stringBlob);
        }

        public ModesIndexEntry(IKeypadStringEncoder stringEncoder, ushort maxStringLength, CharacterMap characterMap)
            : this(stringEncoder, maxStringLength, characterMap, null)
        {
        }

        public byte ModeNumber { get; set; }
        public DatabaseOffset OffsetToParameterNamesTable { get; set; }
        public StringTable ParameterNamesStringTable { get; set; }
        /// <summary>
        /// Width of the mode-number field at the start of each record; ModesIndex adds the writer's
        /// offset width to it to get the record size.
        /// </summary>
        public virtual byte IdSize
        {
            get { return sizeof (byte); }
        }

        /// <summary>
        /// Writes to the specified <see cref="IStringDatabaseWriter"/>
        /// </summary>
        /// <param name="writer"><see cref="IStringDatabaseWriter"/> object used to write to a stream</param>
        /// <returns><see cref="DatabaseOffset"/> of the start of the ModesIndexEntry object</returns>
        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            var startOfModesIndexEntry = new DatabaseOffset(writer.BaseStream.Position);
            
            writer.Write(ModeNumber);
            OffsetToParameterNamesTable.Write(writer);

            // Returns where the record starts; ModesIndex does not use this value.
            return startOfModesIndexEntry;
        }
    }
}
