using System;
using System.Globalization;

namespace FenveZa.KeypadSupport.StringDatabase
{
    /// <summary>
    /// A byte offset in the string database. It is written in writer.SizeOfOffsetValues bytes
    /// (2 or 4); two offsets with the same value are equal.
    /// </summary>
    internal class DatabaseOffset
    {
        private readonly long _offset;

        public DatabaseOffset(long offset)
        {
            _offset = offset;
        }

        public virtual void Write(IStringDatabaseWriter writer)
        {
            Write(writer, null);
        }

        /// <summary>
        /// Writes this offset plus the adjustment, e.g. an offset within a blob plus the position
        /// the blob was written at.
        /// </summary>
        public virtual void Write(IStringDatabaseWriter writer, DatabaseOffset offsetAdjustment)
        {
            if (writer == null) throw new ArgumentNullException("writer");

            long value = _offset + (offsetAdjustment == null ? 0 : offsetAdjustment._offset);
            switch (writer.SizeOfOffsetValues)
            {
                case 2:
                    writer.Write(checked((ushort)value));
                    break;
                case 4:
                    writer.Write(checked((uint)value));
                    break;
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                        "Don't know how to write an offset in {0} bytes", writer.SizeOfOffsetValues));
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as DatabaseOffset;
            return other != null && other._offset == _offset;
        }

        public override int GetHashCode()
        {
            return _offset.GetHashCode();
        }
    }
}
