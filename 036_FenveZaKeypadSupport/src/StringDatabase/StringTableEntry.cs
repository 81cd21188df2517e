using System;

namespace FenveZa.KeypadSupport.StringDatabase
{
    internal class StringTableEntry
    {
        /// <summary>
        /// Identifier is the index ID, and Offset is the string's position within its blob.
        /// </summary>
        public StringTableEntry(ushort identifier, DatabaseOffset offset)
        {
            Identifier = identifier;
            Offset = offset;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public ushort Identifier { get; protected set; }

        /// <summary>
        /// Gets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public DatabaseOffset Offset { get; protected set; }

        /// <summary>
        /// Gets the size of the identifier.
        /// </summary>
        /// <value>The size of the id.</value>
        public virtual byte IdSize { get { return sizeof(ushort); } }

        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="offsetAdjustment">The offset adjustment.</param>
        /// <returns>The offset where this entry was written in the database.</returns>
        /// <exception cref="System.ArgumentNullException">writer</exception>
        public virtual DatabaseOffset Write(IStringDatabaseWriter writer, DatabaseOffset offsetAdjustment)
        {
            if (writer == null) throw new ArgumentNullException("writer");

            // Returns where this entry starts. That position is the ushort identifier, followed by
            // the adjusted offset, IdSize + offset-size bytes in all.
            var offset = new DatabaseOffset(writer.BaseStream.Position);

            writer.Write(Identifier);
            Offset.Write(writer, offsetAdjustment);

            return offset;
        }

        protected bool Equals(StringTableEntry other)
        {
            // Offsets are compared by value through object.Equals, which also accepts two null
            // offsets.
            return Identifier == other.Identifier 
                && Equals(Offset, other.Offset);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((StringTableEntry) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (Identifier.GetHashCode()*397) 
                       ^ (Offset != null ? Offset.GetHashCode() : 0);
            }
        }

        public static bool operator ==(StringTableEntry left, StringTableEntry right)
        {
            // The static object.Equals handles null operands, so comparing with null does not
            // recurse into this operator.
            return Equals(left, right);
        }

        public static bool operator !=(StringTableEntry left, StringTableEntry right)
        {
            return !Equals(left, right);
        }
    }
}
