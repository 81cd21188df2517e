using FenveZa.Devices;

namespace FenveZa.Transfers
{
    /// <summary>
    /// Interface for classes that can create advanced transfer jobs
    /// </summary>
    public interface IAdvancedTransferJobFactory
    {
        /// <summary>
        /// Creates an advanced transfer job for a device in the given direction.
        /// </summary>
        ITransferJob CreateTransferJob(IDevice device, TransferDirection direction);
    }
}
