using FenveZa.Parameters;

namespace FenveZa.Transfers
{
    /// <summary>
    /// Implement this to make an object transferable to/from a set of parameters
    /// </summary>
    public interface ITransferableItem
    {
        /// <summary>
        /// Whether this item might have other transferable items in it
        /// (so if true the project will include one parameter file per sub-level object containing
        /// these types of items, otherwise one parameter file per top-level parameter-based object)
        /// 
        /// e.g. user drive containing options so the option parameter download jobs should be separate and transferred to file separately (instead of all being in the same file)
        /// </summary>
        bool HasTransferableChildren { get; }

        /// <summary>
        /// Get a transfer job that represents the given direction
        /// </summary>
        ITransferJob GetTransferJob(TransferDirection direction);
    }
}
