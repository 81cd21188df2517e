/*
 * Activity scope: all activities, only named ones, or all except named.
 */
namespace FenveZa.ActivityShell.Commands
{
    public enum ActivitySupport
    {
        All = 0x0,
        NamedOnly = 0x1,
        ExceptNamed = 0x2
    }
}
