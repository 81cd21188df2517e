using System;
using System.Collections.Generic;
using FenveZa.KeypadSupport.Characters;

namespace FenveZa.KeypadSupport.StringDatabase
{
    /// <summary>
    /// An indexed table of strings stored in a byte blob. Each entry pairs an index ID with the
    /// offset of its string in the blob.
    /// </summary>
    internal class StringTable : IDisposable
    {
        private readonly Blob<ushort> _stringBlob;
        private readonly bool _externalStringBlobInUse;
        private bool _disposed;
        private DatabaseOffset _offsetLastWritten;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringTable"/> class.
        /// </summary>
        /// <param name="stringEncoder">The string encoder.</param>
        /// <param name="maxStringLength">Maximum length of the string.</param>
        /// <param name="characterMap">The character map.</param>
        /// <param name="stringBlob">The string blob.</param>
        public StringTable(IKeypadStringEncoder stringEncoder, 
            ushort maxStringLength, CharacterMap characterMap, Blob<ushort> stringBlob)
        {
			_stringBlob = stringBlob ?? new Blob<ushort>(1024);
			// True only when a blob was passed in. In that case Write does not write the blob, so
			// its owner must write it first.
			_externalStringBlobInUse = _stringBlob == stringBlob;
            StringEncoder = stringEncoder;
            MaximumStringDataLength = maxStringLength;
            CharacterMapForStrings = characterMap;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringTable"/> class with its own string blob.
        /// </summary>
        /// <param name="stringEncoder">The string encoder.</param>
        /// <param name="maxStringLength">Maximum length of the string.</param>
        /// <param name="characterMap">The character map.</param>
        public StringTable(IKeypadStringEncoder stringEncoder,
            ushort maxStringLength, CharacterMap characterMap)
            : this(stringEncoder, maxStringLength, characterMap, null)
        {
        }

        private readonly List<StringTableEntry> _stringEntries = new List<StringTableEntry>();
        /// <summary>
        /// A single zero byte written after any string shorter than the maximum length.
        /// </summary>
        private readonly byte[] _paddingByte = new byte[1];

        /// <summary>
        /// Adds the string.
        /// </summary>
        /// <param name="indexId">The string index id for this string.</param>
        /// <param name="str">The string.</param>
        public void AddString(ushort indexId, string str)
        {
            // The index ID doubles as the string ID.
            AddString(indexId, indexId, str);
        }

        /// <summary>
        /// Adds the string.
        /// </summary>
        /// <param name="indexId">The string index id for this string.</param>
        /// <param name="stringId">The string identifier.</param>
        /// <param name="str">The string.</param>
        public void AddString(ushort indexId, ushort stringId, string str)
        {
            var bytes = StringEncoder.GetBytes(str, CharacterMapForStrings, ' ');
            // Strings are only truncated when the limit is 2 or more. They keep
            // MaximumStringDataLength bytes, or one fewer when the byte at that index has both top
            // bits set. With a limit of 10, a 14-byte string keeps 10 bytes, or 9.
            if (bytes.Length > MaximumStringDataLength && MaximumStringDataLength >= 2)
            {
                var maxBytesForString = MaximumStringDataLength - 1;
                if ((bytes[MaximumStringDataLength] & 0xC0) == 0xC0)
                {
                    maxBytesForString--;
                }

                var temporaryBytes = new byte[maxBytesForString + 1];
                for (int i = 0; i <= maxBytesForString; i++)
                {
                    temporaryBytes[i] = bytes[i];
                }

                bytes = temporaryBytes;
            }

            int offset;
            bool added = _stringBlob.Add(stringId, bytes, out offset);

            // Add padding character
            if (added && bytes.Length != MaximumStringDataLength)
            {
                _stringBlob.AddPadding(_paddingByte);
            }

            _stringEntries.Add(new StringTableEntry(indexId, new DatabaseOffset(offset)));
            return;
        }

        /// <summary>
        /// Wraps past 65535 entries because of the ushort cast.
        /// </summary>
        public ushort NumberOfEntries { get { return (ushort)_stringEntries.Count; } }

        public ushort MaximumStringDataLength { get; set; }

        public IKeypadStringEncoder StringEncoder { get; set; }

        public CharacterMap CharacterMapForStrings { get; set; }

        /// <summary>
        /// Writes the string table to the supplied writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <returns>The offset in the writer where this string table was written.</returns>
        /// <exception cref="System.ArgumentNullException">writer</exception>
        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null) throw new ArgumentNullException("writer");

            // A table is written only once. Later calls return the first offset, so a table
            // reached twice is not duplicated.
            if (_offsetLastWritten != null)
            {
                return _offsetLastWritten;
            }

            if (!_externalStringBlobInUse)
            {
                _stringBlob.Write(writer);
            }

            _offsetLastWritten = new DatabaseOffset(writer.BaseStream.Position);
            writer.Write(NumberOfEntries);
            writer.Write(MaximumStringDataLength);
            writer.Write(CharacterMapForStrings == null ? (byte)0 : CharacterMapForStrings.Id);
            // The entry size is the ID size plus the offset size, for example 2 + 4 = 6. It is 0
            // for an empty table, and the first entry's size is taken for all entries.
            writer.Write(NumberOfEntries > 0 ? (byte)(_stringEntries[0].IdSize + writer.SizeOfOffsetValues) : (byte)0);

            // Entries are written in ascending identifier order, whatever order they were added
            // in.
            _stringEntries.Sort((a, b) => a.Identifier > b.Identifier ? 1 : a.Identifier < b.Identifier ? -1 : 0);
            foreach (var stringTableEntry in _stringEntries)
            {
                // Entry offsets were recorded relative to the blob, so the blob's last write
                // position is passed as the adjustment.
                stringTableEntry.Write(writer, _stringBlob.OffsetAtLastWrite);
            }
            return _offsetLastWritten;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing && _stringBlob != null)
                {
                    // Dispose managed resources.
                    _stringBlob.Dispose();
                }
            }
            _disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected bool Equals(StringTable other)
        {
            var arraysMatch = other._stringEntries != null 
                              && _stringEntries != null 
                              && other.NumberOfEntries == NumberOfEntries;

            for (var counter = 0; arraysMatch && counter < NumberOfEntries; counter++)
            {
                // Entries are matched by membership, so two tables with the same entries in a
                // different order are equal.
                arraysMatch = other._stringEntries.Contains(_stringEntries[counter]);
            }

            return arraysMatch && Equals(CharacterMapForStrings, other.CharacterMapForStrings) 
                && StringEncoder.Equals(other.StringEncoder) 
                && MaximumStringDataLength == other.MaximumStringDataLength;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((StringTable) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = CharacterMapForStrings != null ? CharacterMapForStrings.GetHashCode() : 0;
                hashCode = (hashCode*397) ^ StringEncoder.GetHashCode();
                hashCode = (hashCode*397) ^ MaximumStringDataLength.GetHashCode();
                if (_stringEntries != null)
                {
                    hashCode = (hashCode*397) ^ _stringEntries.GetHashCode();
                }

                return hashCode;
            }
        }

        public static bool operator ==(StringTable left, StringTable right)
        {
            // The static object.Equals handles null on either side before calling the override, so
            // this does not recurse.
            return Equals(left, right);
        }

        public static bool operator !=(StringTable left, StringTable right)
        {
            return !Equals(left, right);
        }
    }
}
