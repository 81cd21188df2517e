using System;

namespace FenveZa.ActivityShell.Application.Settings
{
    /// <summary>
    /// Event arguments for the setting changed event.
    /// </summary>
    public class SettingChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SettingChangedEventArgs()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="key">Registry key.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public SettingChangedEventArgs(string key, object oldValue, object newValue)
        {
            // Values are stored as given with no type check, so OldValue and NewValue can be null
            // or of different types. The parameterless constructor leaves all three null.
            Key = key;
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Gets or sets the registry key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the old (mutated) value.
        /// </summary>
        public object OldValue { get; set; }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        public object NewValue { get; set; }
    }
}
