/*
 * Six scanner states with two kinds of completion and a start error; Stopped is the default.
 */
namespace FenveZa.Comms.UI.ViewModels
{
    public enum ScanningStates
    {
        Stopped,
        Scanning,
        Cancelling,
        Completed,
        CompletedNothingFound,
        ErrorCantStart
    };
}
