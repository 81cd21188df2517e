/*
 * Lists the final outcomes of a transfer. None is zero and so is the default.
 */
using FenveZa.Core.Resources;

namespace FenveZa.Services.Transfer
{
    public enum TransferResult
    {
        None = 0,
        Completed = 1,
        CompletedWithWarnings = 2,
        Failed = 3,
        Cancelled = 4
    }
}
