using System;

namespace FenveZa.ActivityShell.Application.Settings
{
    /// <summary>
    /// Disposable, so the owner of a provider must dispose it once loading and saving are finished.
    /// </summary>
    public interface ISettingsProvider : IDisposable
    {
        /// <summary>
        /// Perform the work of loading the settings
        /// </summary>
        /// <returns></returns>
        SettingsCollection Load();

        /// <summary>
        /// Save all settings
        /// </summary>
        /// <param name="Settings"></param>
        void Save(SettingsCollection Settings);

        /// <summary>
        /// Save only the non default settings
        /// </summary>
        /// <param name="Settings"></param>
        void SaveNonDefaults(SettingsCollection Settings);
    }
}
