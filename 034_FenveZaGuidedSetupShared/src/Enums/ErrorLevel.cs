/*
 * Severity levels in rising order, from None at 0 to Error at 3.
 */
namespace FenveZa.GuidedSetup.Shared.Enums
{
    public enum ErrorLevel
    {
        None,
        Info,
        Warning,
        Error
    }
}
