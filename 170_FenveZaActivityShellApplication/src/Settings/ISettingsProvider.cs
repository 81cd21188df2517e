using System;

namespace FenveZa.ActivityShell.Application.Settings
{
    /// <summary>
    /// Defines an interface for a settings provider.
    /// </summary>
    public interface ISettingsProvider : IDisposable
    {
        /// <summary>
        /// Load the settings and return them as a <see cref="SettingsCollection"/>
        /// </summary>
        /// <returns></returns>
        SettingsCollection Load();

        /// <summary>
        /// Save settings to permanent store, being specified by implemenations of this interface.
        /// </summary>
        /// <param name="settings">Settings to save</param>
        void Save(SettingsCollection settings);

        /// <summary>
        /// Saves all settings but defers and saving those settings that are identical to their defaults.
        /// </summary>
        /// <param name="settings">Settings to save.</param>
        void SaveNonDefaults(SettingsCollection settings);
    }
}
