using System;

namespace RENLEZA.Aoi.Configuration
{
    public interface IConfigurationSettingsManager
    {
        /// <summary>
        /// Persist AOI settings (not device parameter settings) when user click Close/Save button on Aoi Window
        /// </summary>
        void PersistToSettings();

        /// <summary>
        /// Restore AOI settings (not device parameter settings) when user launch Aoi application
        /// </summary>
        void RestoreFromSettings();

        /// <summary>
        /// Raised once restoration has finished so dependants can read restored values.
        /// </summary>
        event EventHandler RestoreFromSettingsComplete;
    }
}
