/*
 * Describes one product variation as a packed 32-bit id plus the offset of its modes index, and
 * writes those two fields as one record.
 */
using System;

namespace FenveZa.KeypadSupport.StringDatabase
{
    internal class ProductIndexEntry
    {
        public virtual uint ProductId { get; protected set; }
        public DatabaseOffset OffsetToModeVariationsIndex { get; set; }
        public ModesIndex ModesIndex { get; set; }
        /// <summary>
        /// Width of the id field; ProductsIndex adds the writer's offset width to it to get the
        /// record size.
        /// </summary>
        public virtual byte DataSize
        {
            get { return sizeof(uint); }
        }

        public ProductIndexEntry()
        {
            this.ModesIndex = new ModesIndex();
        }

        public virtual void SetProductId(ushort productType, byte derivative)
        {
            // The product type fills the top 16 bits and the derivative fills bits 8–15, while the
            // low byte is kept. For example, type 0x0012 and derivative 0x03 with a previous low
            // byte of 0x05 give 0x00120305.
            ProductId = (ProductId & 0x000000FF) | (((uint)productType) << 16) | (((uint)derivative) << 8);
        }

        public virtual void SetKeypadFormat(byte format)
        {
            // Only the format's low four bits are stored, in bits 0–3, so format 0x1A stores 0xA
            // and bits 4–31 keep their values.
            ProductId = (ProductId & 0xFFFFFFF0) | (byte)(format & 0x0F);
        }

        /// <summary>
        /// Writes to the specified <see cref="IStringDatabaseWriter"/>
        /// </summary>
        /// <param name="writer"><see cref="IStringDatabaseWriter"/> object used to write to a stream</param>
        /// <returns><see cref="DatabaseOffset"/> of the start of the ProductIndexEntry object</returns>
        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            var start = new DatabaseOffset(writer.BaseStream.Position);
            writer.Write(ProductId);
            OffsetToModeVariationsIndex.Write(writer);
            return start;
        }
    }
}
