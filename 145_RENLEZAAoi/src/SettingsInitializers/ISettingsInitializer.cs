using System;

namespace RENLEZA.Aoi.SettingsInitializers
{
    /// <summary>
    /// IsApplicable tells whether Apply has anything to do for the current settings.
    /// </summary>
    public interface ISettingsInitializer
    {
        bool IsApplicable { get; }

        ISettingsInitializerResponse Apply();
    }

    /// <summary>
    /// Per the summaries, Success also holds when there was nothing to modify, so it does not prove
    /// a write happened.
    /// </summary>
    public interface ISettingsInitializerResponse
    {
        /// <summary>
        /// Indicates whether there was no failure (handled & unhandled) and the parameter values have set OR there was no parameter to modify
        /// </summary>
        bool Success { get; }

        /// <summary>
        /// Indicates there was a failure (handled & unhandled) and the parameter values have NOT been modified
        /// </summary>
        bool Failure { get; }

        string Message { get; }

        /// <summary>
        /// Unhandled error details
        /// </summary>
        Exception Exception { get; }
    }
}
