/*
 * Wraps ISettingsProvider so every read, write, clear and export targets the device setting
 * context. Enums are stored as invariant numeric strings and parsed back on reading. Export and
 * Import move all device settings as a dictionary of names to values.
 */
namespace RENLEZA.Aoi.ExtensionMethods
{
    using System.Collections.Generic;
    using FenveZa.Connect.Extensions;

    public static class SettingsProviderExtensions
    {
        /// <summary>
        /// Search pattern that the clear and export helpers pass for all settings.
        /// </summary>
        private const string AllSettingsSearchPattern = ".*";

        internal static void WriteDeviceSetting(this ISettingsProvider settingsProvider, string settingName, string value)
            => settingsProvider.WriteSetting(settingName, value, SettingContext.Device);
        
        internal static void WriteDeviceSettingEnum<T>(this ISettingsProvider settingsProvider, string settingName, T value)
            where T : struct, System.Enum
        {
            // Stores the underlying number, so a member with value 3 is written as "3", not as its
            // name.
            var numericValue = System.Convert.ToInt64(value);
            settingsProvider.WriteSetting(settingName, numericValue.ToStringInvariant(), SettingContext.Device);
        }
        internal static T ReadDeviceSetting<T>(this ISettingsProvider settingsProvider, string settingName, T defaultValue = default)
            => settingsProvider.ReadSetting(settingName, defaultValue, SettingContext.Device);
        
        internal static T ReadDeviceSettingEnum<T>(this ISettingsProvider settingsProvider, string settingName, T defaultValue)
            where T : struct, System.Enum
        {
            // The default is passed as a numeric string, so ReadSetting yields a string either
            // way.
            var numericDefaultValue = System.Convert.ToInt64(defaultValue).ToStringInvariant();
            var numericResult = settingsProvider.ReadDeviceSetting(settingName, numericDefaultValue);
            // A stored value that fails to parse falls back to defaultValue; Enum.TryParse also
            // accepts member names, and numbers that match no named member.
            return System.Enum.TryParse(numericResult, out T result) ? result : defaultValue;
        }

        internal static void ClearAllDeviceSettings(this ISettingsProvider settingsProvider)
        {
            settingsProvider.ClearSettings(AllSettingsSearchPattern, SettingContext.Device);
        }

        internal static IDictionary<string, object> Export(this ISettingsProvider settingsProvider)
        {
            return settingsProvider.GetSettings(AllSettingsSearchPattern, SettingContext.Device);
        }
        
        internal static void Import(this ISettingsProvider settingsProvider, IDictionary<string, object> settings)
        {
            foreach (var setting in settings)
            {
                // Each value is written as its ToString text; a null value throws.
                settingsProvider.WriteSetting(setting.Key, setting.Value.ToString(), SettingContext.Device);
            }
        }
    }
}
