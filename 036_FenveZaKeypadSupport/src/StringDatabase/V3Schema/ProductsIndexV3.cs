/*
 * Holds the product variations and writes the top of the index tree. Write first emits each
 * product's modes index, recording where it starts. It then writes a count byte, an entry-size
 * byte and the sorted entries, and returns the position of that header.
 */
namespace FenveZa.KeypadSupport.StringDatabase.V3Schema
{
    using System;
    using System.Collections.Generic;

    internal class ProductsIndexV3
    {
        private readonly List<ProductIndexEntryV3> _productVariations = new List<ProductIndexEntryV3>();

        /// <summary>
        /// Returns the live list, so callers add entries to it directly.
        /// </summary>
        public virtual List<ProductIndexEntryV3> ProductVariations
        {
            get
            {
                return this._productVariations;
            }
        }

        public virtual byte NumberOfProductVariations
        {
            get
            {
                return (byte)this._productVariations.Count;
            }
        }

        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            foreach (ProductIndexEntryV3 productIndexEntry in this.ProductVariations)
            {
                // Runs before the sort, so the nested indices appear in insertion order while the
                // entries below are sorted.
                productIndexEntry.OffsetToModeVariationsIndex = productIndexEntry.ModesIndex.Write(writer);
            }

            DatabaseOffset offsetToStartOfIndex = new DatabaseOffset(writer.BaseStream.Position);

            // Write the products index as defined by the sidte schema
            writer.Write(this.NumberOfProductVariations);
            // The size is the first entry's DataSize plus the offset width, for example 8 + 4 =
            // 12, taken before sorting.
            writer.Write(
                this.NumberOfProductVariations > 0 ? (byte)(this.ProductVariations[0].DataSize + writer.SizeOfOffsetValues) : (byte)0);

            // Sorts in place with CompareTo, so ProductVariations stays reordered after Write.
            this.ProductVariations.Sort();
            foreach (ProductIndexEntryV3 productIndexEntries3 in this.ProductVariations)
            {
                productIndexEntries3.Write(writer);
            }

            return offsetToStartOfIndex;
        }
    }
}
