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
        // Names callers use for the same choices (Save asks for the non-volatile save).
        AskUser = PromptUser,
        Save = Force,
        None = Never,
        DoNotSaveNVValues = Never,
        DiscardChanges = Never,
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
        // Names callers use: None and PartialSuccess stand for Default and IgnoreFailures.
        None = Default,
        PartialSuccess = IgnoreFailures,
        ForceShutdown = 2u,
        NoRestartDrives = 4u,
        WaitForCompletion = 8u,
    }
}
