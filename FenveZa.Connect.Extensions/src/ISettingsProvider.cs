using System;
using System.Collections.Generic;
using FenveZa.Connect.Extensions.Settings;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Where an extension setting is kept.
    /// </summary>
    public enum SettingContext
    {
        User,
        Device,
        Project,
        Global,
    }

    /// <summary>
    /// Settings of an extension view, kept per user, device or project. Names are qualified with
    /// the view's namespace unless they start with '/'.
    /// </summary>
    public interface ISettingsProvider
    {
        bool HasSetting(string name, SettingContext context = SettingContext.User);

        T ReadSetting<T>(string name, T defaultValue = default(T), SettingContext context = SettingContext.User);

        bool WriteSetting<T>(string name, T value, SettingContext context = SettingContext.User);

        /// <summary>
        /// Settings whose names match the regular expression filter ("" or "*" = all).
        /// </summary>
        IDictionary<string, object> GetSettings(string filter, SettingContext context = SettingContext.User);

        void ClearSetting(string name, SettingContext context);

        void ClearSettings(string filter, SettingContext context);

        event EventHandler<SettingsProviderEventArgs> WriteSettingSuccessfullyCompleted;
    }
}
