/*
 * States of the transfer manager. Stopped is zero and so is the default.
 */
namespace FenveZa.Services.Transfer
{
    public enum TransferManagerState
    {
        Stopped = 0,
        Inactive = 1,
        Processing = 2,
        Paused = 3
    }
}
