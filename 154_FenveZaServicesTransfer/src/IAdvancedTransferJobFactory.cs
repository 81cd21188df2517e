/*
 * Declares a factory that builds an ITransferJob from a device and a TransferDirection.
 */
using FenveZa.Devices;

namespace FenveZa.Services.Transfer
{
    public interface IAdvancedTransferJobFactory
    {
        ITransferJob CreateTransferJob(IDevice device, TransferDirection direction);
    }
}
