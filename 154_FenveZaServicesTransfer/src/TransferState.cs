/*
 * Job states. The members after Completed take implicit values, from Cancelling at 4 through
 * Skipped at 8.
 */
namespace FenveZa.Services.Transfer
{
    public enum TransferState
    {
        Unknown = 0,
        Pending = 1,
        Active = 2,
        Completed = 3,
        Cancelling,
        Cancelled,
        Disabled,
        Previewing,
        Skipped
    }
}
