/*
 * Two stop modes, with Rate explicitly 0 and Time 1.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    public enum StopMode
    {
        Rate = 0,
        Time
    }
}
