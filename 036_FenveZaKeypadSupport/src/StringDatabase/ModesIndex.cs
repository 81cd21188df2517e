/*
 * Holds one entry per mode number and writes them as a block that follows their parameter-name
 * string tables. Write first writes every entry's string table and stores the table's start offset
 * in that entry. It then writes a count byte, a record-size byte and the entries sorted by mode
 * number, so every AddModeVariation call must come before Write.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.KeypadSupport.StringDatabase
{
    internal class ModesIndex
    {
        private readonly Dictionary<byte, ModesIndexEntry> _modeVariations =
            new Dictionary<byte, ModesIndexEntry>();

        public virtual IEnumerable<ModesIndexEntry> ModeVariations
        {
            get { return _modeVariations.Values; }
        }

        public virtual byte NumberOfModeVariations
        {
            get { return (byte)_modeVariations.Count; }
        }

        public void AddModeVariation(ModesIndexEntry modeEntry)
        {
            if (modeEntry == null)
            {
                throw new ArgumentNullException("modeEntry");
            }
            // Mode numbers are unique keys, so adding a second entry with the same number throws
            // instead of replacing the first.
            if (_modeVariations.ContainsKey(modeEntry.ModeNumber))
            {
                throw new InvalidOperationException(string.Format("Mode {0} has already been added to this index", modeEntry.ModeNumber));
            }
            _modeVariations.Add(modeEntry.ModeNumber, modeEntry);
        }

        /// <summary>
        /// Writes to the specified <see cref="IStringDatabaseWriter"/>
        /// </summary>
        /// <param name="writer"><see cref="IStringDatabaseWriter"/> object used to write to a stream</param>
        /// <returns><see cref="DatabaseOffset"/> of the start of the ModesIndex object</returns>
        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            foreach (var modeEntry in ModeVariations)
            {
                modeEntry.OffsetToParameterNamesTable = modeEntry.ParameterNamesStringTable.Write(writer);
            }

            var offsetToModesIndex = new DatabaseOffset(writer.BaseStream.Position);
            writer.Write(NumberOfModeVariations);

            var sortedModeValues = new List<byte>(_modeVariations.Keys);
            // The record size is one entry's IdSize plus the writer's offset width, for example 1
            // + 4 = 5 bytes with four-byte offsets, and 0 for an empty index. The entry is taken
            // before sorting, so all entries are expected to share the same IdSize.
            writer.Write(sortedModeValues.Count > 0? (byte)(_modeVariations[sortedModeValues[0]].IdSize + writer.SizeOfOffsetValues): (byte)0);
            sortedModeValues.Sort();
            foreach (var modeNumber in sortedModeValues)
            {
                _modeVariations[modeNumber].Write(writer);
            }

            // The returned offset points at the count byte, not at the string tables written
            // before it.
            return offsetToModesIndex;
        }
    }
}
