/*
 * Declares start and finish callbacks that take a job and shared arguments. The arguments carry
 * settable Result, Cancel and CancelReason values that a listener can fill in.
 */
namespace FenveZa.Services.Transfer
{
    public interface IParameterFileTransferListener
    {
        void Starting(ITransferJob job, ParameterFileTransferEventArgs args);

        void Finished(ITransferJob job, ParameterFileTransferEventArgs args);
    }
}
