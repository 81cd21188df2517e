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
        DontValidate = 1 << 2,
        // Names Project.GoOnline uses: ConnectAll connects despite mismatches (the project is made to match),
        // PartialSuccess goes on past failures, Warn asks the user about mismatches.
        None = Default,
        ConnectAll = ForceProjectToMatch,
        PartialSuccess = IgnoreFailures,
        Warn = 1 << 3
    }
}
