/*
 * Declares an item that can produce a transfer job for a direction and that reports whether it has
 * transferable children.
 */
using FenveZa.Core.Data;

namespace FenveZa.Services.Transfer
{
    public interface ITransferableItem
    {
        bool HasTransferableChildren { get; }

        ITransferJob GetTransferJob(TransferDirection direction);
    }
}
