using System;

namespace FenveZa.Virgo.ProjectActivity
{
    /// <summary>
    /// Flags that may be combined, for example ForceProjectToMatch | DontValidate = 5.
    /// </summary>
    [Flags]
    public enum ProjectOnlineOptions : uint
    {
        Default = 0,
        ForceProjectToMatch = 1 << 0,
        IgnoreFailures = 1 << 1,
        DontValidate = 1 << 2
    }
}
