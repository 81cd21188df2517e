/*
 * Scan lifecycle states; Stopped is zero, so an unset state reads as Stopped.
 */
namespace FenveZa.Comms.UI.ViewModels
{
    public enum ScanningStates
    {
        Stopped = 0,
        Scanning,
        Cancelling,
        Completed,
        CompletedNothingFound,
        ErrorCantStart,
        WaitingToStart,
    }
}
