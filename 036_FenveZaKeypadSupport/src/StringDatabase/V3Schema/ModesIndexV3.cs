/*
 * Collects mode-variation entries keyed by mode number and writes them as a dense array. Write
 * first writes each mode's menus index and stores its position in the entry. It then writes a
 * header and one entry for every mode number from 0 up to the highest present, so an entry's
 * position equals its mode number. Gaps get a placeholder whose offset is 0.
 */
namespace FenveZa.KeypadSupport.StringDatabase.V3Schema
{
    using System;
    using System.Collections.Generic;

    internal class ModesIndexV3
    {
        /// <summary>
        /// Keyed by ModeNumber so duplicates are rejected and gaps can be found when writing.
        /// </summary>
        private readonly Dictionary<byte, ModesIndexEntryV3> _modeIndexEntries = new Dictionary<byte, ModesIndexEntryV3>();

        public virtual IEnumerable<ModesIndexEntryV3> ModesIndexEntries
        {
            get
            {
                return this._modeIndexEntries.Values;
            }
        }

        public virtual byte NumberOfModeIndexEntries
        {
            get
            {
                // Counts only the modes actually added, not the padded count that Write emits.
                return (byte)this._modeIndexEntries.Count;
            }
        }

        public void AddModeVariation(ModesIndexEntryV3 modeEntry)
        {
            if (modeEntry == null)
            {
                throw new ArgumentNullException("modeEntry");
            }

            // The key is taken from ModeNumber at add time. Changing ModeNumber later leaves the
            // entry under its old key.
            if (this._modeIndexEntries.ContainsKey(modeEntry.ModeNumber))
            {
                throw new InvalidOperationException(string.Format("Mode {0} has already been added to this index", modeEntry.ModeNumber));
            }

            this._modeIndexEntries.Add(modeEntry.ModeNumber, modeEntry);
        }

        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Menus indices are written before this index so their offsets are known when the
            // entries are written.
            foreach (ModesIndexEntryV3 modeIndexEntry in this.ModesIndexEntries)
            {
                modeIndexEntry.OffsetToMenusIndex = modeIndexEntry.MenusIndex.Write(writer);
            }

            DatabaseOffset offsetToStartOfIndex = new DatabaseOffset(writer.BaseStream.Position);

            // Write an array of menus indices in variation mode order. If a mode number has neither standard nor option menus then
            // an empty index must be included.
            List<byte> modeNumbers = new List<byte>(this._modeIndexEntries.Keys);
            modeNumbers.Sort();
            // The count is the highest mode plus one. For example, modes {0, 2} give 3. A highest
            // mode of 255 wraps this byte to 0.
            writer.Write(modeNumbers.Count > 0 ? (byte)(modeNumbers[modeNumbers.Count - 1] + 1) : (byte)0); // index count includes empty entries
            // The entry size is the lowest mode's IdSize plus the offset width. For example,
            // IdSize 0 with 4-byte offsets gives 4. An empty index writes 0 for both bytes and no
            // entries.
            writer.Write(modeNumbers.Count > 0 ? (byte)(this._modeIndexEntries[modeNumbers[0]].IdSize + writer.SizeOfOffsetValues) : (byte)0);

            // A single placeholder is reused for every missing mode number.
            ModesIndexEntryV3 emptyModeEntry = new ModesIndexEntryV3 { OffsetToMenusIndex = new DatabaseOffset(0) };
            // The Count check keeps the loop from indexing an empty list. For modes {0, 2}, this
            // writes entry 0, a placeholder, then entry 2.
            for (int modeNumber = 0; modeNumbers.Count > 0 && modeNumber <= modeNumbers[modeNumbers.Count - 1]; modeNumber++)
            {
                if (this._modeIndexEntries.ContainsKey((byte)modeNumber))
                {
                    this._modeIndexEntries[(byte)modeNumber].Write(writer);
                }
                else
                {
                    emptyModeEntry.Write(writer);
                }
            }

            return offsetToStartOfIndex;
        }
    }
}
