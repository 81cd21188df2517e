/*
 * Outcome codes for a transfer, with explicit, non-consecutive numbers that any numeric cast
 * depends on.
 */
namespace FenveZa.Transfers {
    public enum TransferResult {
        Null = 0,
        Success = 1,
        Error = 3,
        Unsupported = 10,
        RetryError = 11,
        RetryComms = 12,
        ValueNotSettable = 13,
        ConnectionLost = 20,
        Cancelled = 30,
        CommsError = 100,
        NullError = 255
    }
}
