/*
 * Shared contract for settings that load from the provider or a dictionary, export to a dictionary
 * and announce finished imports.
 */
using System;
using System.Collections.Generic;

namespace RENLEZA.Aoi.Configuration
{
    public interface ISettingsProviderImportExport
    {
        void Import(IDictionary<string, object> settings);

        void Import();

        IDictionary<string, object> Export();

        event EventHandler ImportComplete;
    }
}
