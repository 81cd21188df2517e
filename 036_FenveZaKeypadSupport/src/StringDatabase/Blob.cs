using System;
using System.Collections.Generic;
using System.IO;

namespace FenveZa.KeypadSupport.StringDatabase
{
    /// <summary>
    /// A block of string bytes keyed by string identifier. Each identifier's bytes are stored once,
    /// so tables sharing a blob share the strings; offsets are from the start of the blob until
    /// Write places it in the database.
    /// </summary>
    internal class Blob<T> : IDisposable
    {
        private readonly MemoryStream _data;
        private readonly Dictionary<T, int> _offsets = new Dictionary<T, int>();

        public Blob(int capacity)
        {
            _data = new MemoryStream(capacity);
        }

        /// <summary>
        /// Where the blob was last written in the database, or null before the first Write.
        /// </summary>
        public DatabaseOffset OffsetAtLastWrite { get; private set; }

        /// <summary>
        /// Adds the bytes for the identifier and returns true; if the identifier is already held,
        /// nothing is added, false is returned and offset is that of the bytes already held.
        /// </summary>
        public bool Add(T id, byte[] bytes, out int offset)
        {
            if (bytes == null) throw new ArgumentNullException("bytes");

            if (_offsets.TryGetValue(id, out offset))
            {
                return false;
            }

            offset = (int)_data.Length;
            _offsets.Add(id, offset);
            _data.Write(bytes, 0, bytes.Length);
            return true;
        }

        public void AddPadding(byte[] padding)
        {
            if (padding == null) throw new ArgumentNullException("padding");
            _data.Write(padding, 0, padding.Length);
        }

        public void Write(IStringDatabaseWriter writer)
        {
            if (writer == null) throw new ArgumentNullException("writer");

            OffsetAtLastWrite = new DatabaseOffset(writer.BaseStream.Position);
            writer.Write(_data.ToArray());
        }

        public void Dispose()
        {
            _data.Dispose();
        }
    }
}
