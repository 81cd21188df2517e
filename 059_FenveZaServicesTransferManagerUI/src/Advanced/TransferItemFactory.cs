/*
 * Builds a TransferItem tree that mirrors a CTItem tree, using DriveTransferItem for drives, and
 * can flatten such a tree into a list of all its descendants.
 */
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Transfers;
using System.Collections.Generic;

namespace FenveZa.Services.TransferManager.UI.Advanced
{
    internal class TransferItemFactory
    {

        internal TransferItem CreateTransferItemRecursively(CTItem ctitem, TransferDirection direction)
        {
            TransferItem transferItem = CreateTransferItem(ctitem, direction);

            foreach (CTItem child in ctitem.Children)
            {
                // Only children implementing ITransferableItem are included, with their subtrees;
                // the root itself is always wrapped.
                if (child is ITransferableItem)
                {
                    transferItem.Add(CreateTransferItemRecursively(child, direction));
                }
            }

            return transferItem;
        }

        /// <summary>
        /// Depth-first, with each item followed by its own descendants; the item passed in is not
        /// included. A root with children A (holding A1) and B gives A, A1, B.
        /// </summary>
        internal IEnumerable<TransferItem> FindChildrenRecursively(TransferItem item)
        {
            var children = new List<TransferItem>();

            foreach (TransferItem child in item)
            {
                children.Add(child);
                children.AddRange(FindChildrenRecursively(child));
            }

            return children;
        }

        private static TransferItem CreateTransferItem(CTItem ctitem, TransferDirection direction)
        {
            if (ctitem is IDrive)
            {
                return new DriveTransferItem(ctitem, direction);
            }
            else
            {
                return new TransferItem(ctitem, direction);
            }
        }
    }
}
