namespace FenveZa.ActivityShell.Application.Settings
{
    public interface ISettings
    {
        /// <summary>
        /// Returns false when loading fails, so callers check the result instead of catching an
        /// exception.
        /// </summary>
        bool Load();

        bool Save();

        /// <summary>
        /// Write a new Setting to the ISettingsProvider. If the Setting 
        /// exists, overwrite it. If not create it.
        /// </summary>
        /// <param name="key">The Key of the setting to be written</param>
        /// <param name="value">The new value for the setting</param>
        bool Write(string key, int value);

        /// <summary>
        /// Write a new Setting to the ISettingsProvider. If the Setting 
        /// exists, overwrite it. If not create it.
        /// </summary>
        /// <param name="key">The Key of the setting to be written</param>
        /// <param name="value">The new value for the setting</param>
        bool Write(string key, string value);

        /// <summary>
        /// Also records defaultValue, which Reset later reverts the setting to.
        /// </summary>
        bool Write(string key, string value, string defaultValue);

        /// <summary>
        /// Read a Setting with a specified key from the settings holder
        /// and explicitly cast it to an integer.
        /// </summary>
        /// <param name="key">The key by which we're refering to the 
        /// setting</param>
        /// <param name="defaultValue">A default value in case the Setting 
        /// doesn't exist</param>
        /// <returns></returns>
        int ReadInt(string key, int defaultValue);

        /// <summary>
        /// Read a Setting with a specified key from the settings holder
        /// and explicitly cast it to a string
        /// </summary>
        /// <param name="key">The key by which we're refering to the 
        /// setting</param>
        /// <param name="defaultValue">A default value in case the Setting 
        /// doesn't exist</param>
        /// <returns></returns>
        string ReadString(string key, string defaultValue);

        /// <summary>
        /// Tells a stored setting apart from one that ReadInt or ReadString would only fill from
        /// defaultValue.
        /// </summary>
        bool Exists(string key);

        /// <summary>
        /// Removes the setting from the store; Reset instead reverts it to its registered default.
        /// </summary>
        bool Erase(string key);


        /// <summary>
        /// Add a new setting
        /// </summary>
        /// <param name="setting">The new Setting, a collection of 
        /// key/value pairs</param>
        bool RegisterSetting(SettingValue setting);


        /// <summary>
        /// Registers a key together with its default, so later Reset calls have a value to revert
        /// to.
        /// </summary>
        bool RegisterSetting(string key, string value, string defaultValue);

        void RegisterSettings(SettingsCollection settings);

        /// <summary>
        /// Copies the settings of another provider into this holder.
        /// </summary>
        void RegisterSettings(ISettingsProvider source);

        /// <summary>
        /// Reverts the key to its registered default, not to the value it first had.
        /// </summary>
        bool Reset(string key);

        /// <summary>
        /// When deleteIfNoDefault is true, a setting that has no default is erased instead of being
        /// kept.
        /// </summary>
        bool Reset(string key, bool deleteIfNoDefault);


        /// <summary>
        /// Applies the single-key Reset rule to every setting in the holder.
        /// </summary>
        void ResetAll(bool deleteIfNoDefault);

        /// <summary>
        /// String form of ReadString and Write with no default value.
        /// </summary>
        string this[string key]
        { get; set; }

        /// <summary>
        /// Get a setting for the specified key based on the ISettingsDictionary
        /// and the default settings.
        /// </summary>
        SettingValue GetSetting(string key);

        /// <summary>
        /// Returns the whole collection, which is the same type the provider's Save methods take.
        /// </summary>
        SettingsCollection GetSettings();


        // The provider that loads and saves the settings.
        ISettingsProvider SettingsProvider { get; set; }


        // The event raised when a setting is changed.
        event SettingChangedEventHandler SettingChanged;
    }
}
