namespace FenveZa.ActivityShell.Application.Settings
{
    /// <summary>
    /// Applications that wish to track user defined settings.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Load the settings, i.e. set the settings in the class to the values that have
        /// been previously saved to disk.
        /// </summary>
        /// <returns>True if successfully loaded.</returns>
        bool Load();

        /// <summary>
        /// Save the settings to disk.
        /// </summary>
        /// <returns>True if successfully saved.</returns>
        bool Save();

        /// <summary>
        /// Write an integer to a named key.
        /// </summary>
        /// <param name="key">The key string to write to.</param>
        /// <param name="value">An integer value to store in the key.</param>
        /// <returns>True if successfully wrote the value.</returns>
        bool Write(string key, int value);

        /// <summary>
        /// Write a string to a named key.
        /// </summary>
        /// <param name="key">The key string to write to.</param>
        /// <param name="value">A string value to store in the key.</param>
        /// <returns>True if successfully wrote the value.</returns>
        bool Write(string key, string value);

        /// <summary>
        /// Write a string to a named key.
        /// </summary>
        /// <param name="key">The key string to write to.</param>
        /// <param name="value">A string value to store in the key.</param>
        /// <param name="defaultValue">A string default value to register in the key.</param>
        /// <returns>True if successfully wrote the value.</returns>
        bool Write(string key, string value, string defaultValue);
        
        /// <summary>
        /// Read a key as an integer.
        /// </summary>
        /// <param name="key">Key to read which is expected to contain an integer.</param>
        /// <param name="defaultValue">The default value if no key was found.</param>
        /// <returns>The integer stored in the key or the supplied default.</returns>
        int ReadInt(string key, int defaultValue);

        /// <summary>
        /// Read a key as a string.
        /// </summary>
        /// <param name="key">Key to read which is expected to contain an string.</param>
        /// <param name="defaultValue">The default value if no key was found.</param>
        /// <returns>The string stored in the key or the supplied default.</returns>
        string ReadString(string key, string defaultValue);

        /// <summary>
        /// Indicates if a key exists.
        /// </summary>
        /// <param name="key">The key to test for existence.</param>
        /// <returns>True if the key exists.</returns>
        bool Exists(string key);

        /// <summary>
        /// Removes a key from the settings.
        /// </summary>
        /// <param name="key">The key to erase.</param>
        /// <returns>True if the key existed and has been erased.</returns>
        bool Erase(string key);

        /// <summary>
        /// Registers a settings key so that it is managed by the class.
        /// </summary>
        /// <param name="setting">A <see cref="SettingValue"/> which will be registered.</param>
        /// <returns>True is setting has been successfully registered.</returns>
        bool RegisterSetting(SettingValue setting);

        /// <summary>
        /// Registers a settings set so that keys are managed by the class.
        /// </summary>
        /// <param name="settings"></param>
        void RegisterSettings(SettingsCollection settings);

        /// <summary>
        /// Registers all settings from and external source with this class.
        /// </summary>
        /// <param name="source">Settings provider which should be used to register settings.</param>
        void RegisterSettings(ISettingsProvider source);

        /// <summary>
        /// Resets a key in the default value.
        /// </summary>
        /// <param name="key">Key to reset.</param>
        /// <returns>True if key was reset</returns>
        bool Reset(string key);

        /// <summary>
        /// Resets all kyes in the defaults.
        /// </summary>
        void ResetAll();

        /// <summary>
        /// Gets or sets if it is mandatory to register a setting before reading and writing to it.
        /// </summary>
        bool EnforceRegistration { get; set; }

        /// <summary>
        /// Gets the value(as a string) of a key.
        /// </summary>
        /// <param name="key">Key to for which to return value as a string.</param>
        /// <returns></returns>
        string this[string key]
        {
            // The indexer deals only in strings, whatever Type the stored setting has. Use
            // GetSetting to see Type, Default and Status. With EnforceRegistration set, the key
            // must be registered before it is read or written.
            get;
            set;
        }

        /// <summary>
        /// Gets an entire registered setting by returning the <see cref="SettingValue"/> class.
        /// </summary>
        /// <param name="key">.</param>
        /// <returns>A fully populated instance of the <see cref="SettingValue"/> class.</returns>
        SettingValue GetSetting(string key);

        /// <summary>
        /// Gets all settings as a <see cref="SettingsCollection"/> which is a dictionary of <see cref="SettingValue"/>
        /// which each contain complete type, value and metadata information for a single setting.
        /// </summary>
        /// <returns></returns>
        SettingsCollection GetSettings();

        /// <summary>
        /// Gets or sets the current settings provider.
        /// </summary>
        ISettingsProvider SettingsProvider { get; set; }

        /// <summary>
        /// Event raised when a setting has changed.
        /// </summary>
        event SettingChangedEventHandler SettingChanged;
    }
}
