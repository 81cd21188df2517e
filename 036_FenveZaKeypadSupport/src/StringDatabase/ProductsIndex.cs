/*
 * Collects product variations and writes the top-level product index. Write first writes every
 * product's modes index, which in turn writes its string tables, and records where each index
 * landed. It then writes a count byte, a record-size byte and the product records in ascending
 * ProductId order, and returns the offset of the count byte.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.KeypadSupport.StringDatabase
{
    internal class ProductsIndex
    {
        private readonly List<ProductIndexEntry> _productVariations = new List<ProductIndexEntry>();

        /// <summary>
        /// Callers add entries through this list directly, and Write reorders it in place by
        /// ProductId.
        /// </summary>
        public virtual List<ProductIndexEntry> ProductVariations
        {
            get { return _productVariations; }
        }

        public virtual byte NumberOfProductVariations
        {
            get { return (byte)_productVariations.Count; }
        }

        /// <summary>
        /// Writes this to the <see cref="IStringDatabaseWriter"/>
        /// </summary>
        /// <param name="writer"><see cref="IStringDatabaseWriter"/> to write to</param>
        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // write out the component off all variations
            foreach (var productVariation in ProductVariations)
            {
                productVariation.OffsetToModeVariationsIndex = productVariation.ModesIndex.Write(writer);
            }

            var offsetToProducts = new DatabaseOffset(writer.BaseStream.Position);

            // The record size that follows is DataSize plus the writer's offset width, for example
            // 4 + 4 = 8 bytes with four-byte offsets, or 0 when there are no products.
            writer.Write(NumberOfProductVariations);
            // added byte size of the ProductVariationsIndex
            writer.Write(NumberOfProductVariations > 0
                             ? (byte)(ProductVariations[0].DataSize + writer.SizeOfOffsetValues) : (byte)0);

            // List.Sort is not stable, so entries with equal ProductId may be written in either
            // order.
            ProductVariations.Sort((a, b) =>
                {
                 if(a.ProductId < b.ProductId)
                 {
                     return -1;
                 } else if (a.ProductId > b.ProductId)
                 {
                     return 1; 
                 }
                    return 0;
                });

            foreach (var productVariationEntry in ProductVariations)
            {
                productVariationEntry.Write(writer);
            }

            return offsetToProducts;
        }
    }
}
