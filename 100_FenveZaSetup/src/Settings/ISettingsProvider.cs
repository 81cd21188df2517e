/*
 * Declares a store of named, typed settings, each call scoped by a SettingContext that defaults to
 * Application. ReadSetting takes a fallback value, and WriteSetting reports its outcome as a bool.
 * GetSettings and ClearSettings take a name filter, and events announce completed writes and
 * resets.
 */
namespace FenveZa.Setup.Settings {

    using System;
    using System.Collections.Generic;

    public interface ISettingsProvider {
        T ReadSetting<T>(string name, T defaultValue = default, SettingContext context = SettingContext.Application);
        bool WriteSetting<T>(string name, T value, SettingContext context = SettingContext.Application);
        bool HasSetting(string name, SettingContext context = SettingContext.Application);
        IDictionary<string, object> GetSettings(string nameFilter, SettingContext context = SettingContext.Application);
        void ClearSetting(string name, SettingContext context = SettingContext.Application);
        void ClearSettings(string nameFilter, SettingContext context = SettingContext.Application);
        event EventHandler<SettingsProviderEventArgs> WriteSettingSuccessfullyCompleted;
        event EventHandler<SettingsProviderResetEventArgs> Reset;
    }
}
