namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods
{
    using System.Collections.Generic;
    using System.Globalization;
    using Connect.Extensions;

    /// <summary>
    /// The guided setups keep their answers as settings of the device.
    /// </summary>
    public static class SettingsProviderExtensions
    {
        /// <summary>
        /// Pattern used by clear and export to select every device-context setting.
        /// </summary>
        private const string AllSettingsSearchPattern = ".*";

        public static void WriteDeviceSetting(this ISettingsProvider settingsProvider, string settingName, string value)
            => settingsProvider.WriteSetting(settingName, value, SettingContext.Device);

        /// <summary>
        /// Enums are stored as their invariant numeric value, e.g. "2" rather than a member name, so
        /// they are read back through ReadDeviceSettingEnum.
        /// </summary>
        public static void WriteDeviceSettingEnum<T>(this ISettingsProvider settingsProvider, string settingName, T value)
            where T : struct, System.Enum
            => settingsProvider.WriteDeviceSetting(settingName, System.Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));

        public static T ReadDeviceSetting<T>(this ISettingsProvider settingsProvider, string settingName, T defaultValue)
            => settingsProvider.ReadSetting(settingName, defaultValue, SettingContext.Device);

        /// <summary>
        /// Stored text that is no number of the enum gives the default value.
        /// </summary>
        public static T ReadDeviceSettingEnum<T>(this ISettingsProvider settingsProvider, string settingName, T defaultValue)
            where T : struct, System.Enum
        {
            var numericDefaultValue = System.Convert.ToInt64(defaultValue).ToString(CultureInfo.InvariantCulture);
            var numericResult = settingsProvider.ReadDeviceSetting(settingName, numericDefaultValue);
            return System.Enum.TryParse(numericResult, out T result) ? result : defaultValue;
        }

        public static void ClearAllDeviceSettings(this ISettingsProvider settingsProvider)
            => settingsProvider.ClearSettings(AllSettingsSearchPattern, SettingContext.Device);

        public static IDictionary<string, object> Export(this ISettingsProvider settingsProvider)
            => settingsProvider.GetSettings(AllSettingsSearchPattern, SettingContext.Device);

        /// <summary>
        /// Every value is written back as its text in the device context.
        /// </summary>
        public static void Import(this ISettingsProvider settingsProvider, IDictionary<string, object> settings)
        {
            foreach (var setting in settings)
            {
                settingsProvider.WriteDeviceSetting(setting.Key, setting.Value.ToString());
            }
        }
    }
}
