/*
 * Describes one product variation, made of a product ID, a derivative ID range and flags, together
 * with its modes index. ProductsIndexV3 writes the modes index first and stores its position in
 * OffsetToModeVariationsIndex. It then sorts the entries with CompareTo and calls Write, which
 * emits the fixed fields followed by that offset.
 */
namespace FenveZa.KeypadSupport.StringDatabase.V3Schema
{
    using System;

    internal class ProductIndexEntryV3 : IComparable<ProductIndexEntryV3>
    {
        public ProductIndexEntryV3()
        {
            this.ModesIndex = new ModesIndexV3();
        }

        public virtual ushort ProductId { get; set; }

        public virtual ushort LowDerivativeId { get; set; }

        public virtual ushort HighDerivativeId { get; set; }

        /// <summary>
        /// Bits 0–3 hold the keypad format, and bit 7 is set when there is no common parameter
        /// zero.
        /// </summary>
        public ushort Flags { get; protected set; }

        public DatabaseOffset OffsetToModeVariationsIndex { get; set; }

        public ModesIndexV3 ModesIndex { get; set; }

        /// <summary>
        /// The four ushort fields written before the offset, at 2 bytes each.
        /// </summary>
        public virtual byte DataSize
        {
            get
            {
                return 8;
            }
        }

        public virtual void SetKeypadFormat(byte format)
        {
            // Clears bits 0–3 and ORs in the low nibble of format. For example, format 0x13 keeps
            // 3, so Flags 0x80 becomes 0x83.
            this.Flags &= 0xfff0;
            this.Flags |= (ushort)(format & 0x0f);
        }

        public virtual void SetCommonParameterZeroFlag(bool hasCommonParameterZero)
        {
            // The flag is inverted: bit 7 set means the product lacks common parameter zero.
            if (!hasCommonParameterZero)
            {
                this.Flags |= 0x80;
            }
            else
            {
                // 0xff7f clears bit 7 and leaves every other bit unchanged.
                this.Flags &= 0xff7f;
            }
        }

        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            DatabaseOffset offsetToStartOfEntry = new DatabaseOffset(writer.BaseStream.Position);
            // Field order is product, low, high, flags, then the offset, matching DataSize 8 plus
            // the offset width.
            writer.Write(this.ProductId);
            writer.Write(this.LowDerivativeId);
            // Collapses an inverted range to one derivative; for example, low 5 with high 3
            // becomes 5..5. This changes the stored property as well as the output.
            if (this.HighDerivativeId < this.LowDerivativeId)
            {
                this.HighDerivativeId = this.LowDerivativeId;
            }

            writer.Write(this.HighDerivativeId);
            writer.Write(this.Flags);
            this.OffsetToModeVariationsIndex.Write(writer);
            return offsetToStartOfEntry;
        }

        /// <summary>
        /// Orders by product ID, then high derivative ID as Write writes it (raised to the low ID when
        /// below it), then low derivative ID; null sorts first.
        /// </summary>
        public int CompareTo(ProductIndexEntryV3 other)
        {
            if (other == null)
            {
                return 1;
            }

            if (this.ProductId < other.ProductId)
            {
                return -1;
            }

            if (this.ProductId > other.ProductId)
            {
                return 1;
            }

            // For example, low 5 with high 3 compares as high 5, so it sorts after a 4..4 entry
            // with the same product ID.
            int highDerivativeId = Math.Max(this.HighDerivativeId, this.LowDerivativeId);
            int otherHighDerivativeId = Math.Max(other.HighDerivativeId, other.LowDerivativeId);
            if (highDerivativeId < otherHighDerivativeId)
            {
                return -1;
            }

            if (highDerivativeId > otherHighDerivativeId)
            {
                return 1;
            }

            if (this.LowDerivativeId < other.LowDerivativeId)
            {
                return -1;
            }

            if (this.LowDerivativeId > other.LowDerivativeId)
            {
                return 1;
            }

            return 0;
        }
    }
}
