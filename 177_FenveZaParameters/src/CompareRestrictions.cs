using FenveZa.Devices;

namespace FenveZa.Parameters
{
    /// <summary>
    /// The restriction is accepted by the compare methods but does not alter their results.
    /// </summary>
    public enum CompareRestrictions
    {
        // Restrict the result to exclude any difference in the device type
        FullMatch,

        // No family type restrictions
        None,

        // Explicit family check
        Family,

        // Auto device type check
        AutoDetect
    }
}
