using System;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.Configuration
{
    /// <summary>
    /// Internal Settings Provider used to isolate the business logic so that we don't use settings stores directly.
    /// </summary>
    public interface ISettingsProviderImportExport
	{
        /// <summary>
        /// Imports settings from the specified dictionary.
        /// Used for JSON variation.
        /// </summary>
        /// <param name="settings">Settings to be imported.</param>
        void Import(IDictionary<string, object> settings);

        /// <summary>
        /// Method to allow us to pull from an alternate source when saving to a drive file
        /// </summary>
        void Import();

        /// <summary>
        /// Exports all settings into a dictionary.
        /// Used in JSON variation.
        /// </summary>
        /// <returns>Current local settings.</returns>
        IDictionary<string, object> Export();

        /// <summary>
        /// Fires when a batch Import is completed
        /// </summary>
        event EventHandler ImportComplete;
    }
}
