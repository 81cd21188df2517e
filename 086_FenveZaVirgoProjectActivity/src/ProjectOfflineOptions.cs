using System;

namespace FenveZa.Virgo.ProjectActivity
{
    /// <summary>
    /// Defines how non-volatile saving is handled when a project goes offline.
    /// </summary>
    public enum ProjectOfflineNVsaveOptions
    {
        /// <summary>
        /// Explicit values are set, so persisted or compared integers stay stable if members are
        /// reordered.
        /// </summary>
        PromptUser = 0,
        Force = 1,
        Never = 2,
    }

    /// <summary>
    /// Options used when a project goes offline.
    /// </summary>
    [Flags]
    public enum ProjectOfflineOptions : uint
    {
        /// <summary>
        /// This is a flags enum, so new members need distinct bit values, for example 2u and 4u.
        /// </summary>
        Default = 0u,
        IgnoreFailures = 1u,
    }
}
