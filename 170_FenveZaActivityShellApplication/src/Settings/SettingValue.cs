using System;

namespace FenveZa.ActivityShell.Application.Settings
{
    /// <summary>
    /// Indicates where the setting has come from
    /// </summary>
    public enum SettingStatus
    {
        /// <summary>
        /// Setting has been set by reading a key or not been initialised then the default has been retrieved.
        /// </summary>
        Default = 0,
        /// <summary>
        /// A user has changed the setting during execution.
        /// </summary>
        UserSet = 1,
        /// <summary>
        /// The default has been set some other way (in an external settings file?)
        /// </summary>
        Other = 2,
    }

    /// <summary>
    /// Holds a typed settings value and default. 
    /// </summary>
    public class SettingValue
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SettingValue()
        {
        }

        /// <summary>
        /// Constructor for initialising a default setting directly from a value.
        /// </summary>
        /// <param name="key">Key associated with setting.</param>
        /// <param name="value">Value and default value of setting.</param>
        public SettingValue(string key, object value)
        {
            Key = key;
            // value must not be null, because GetType() would throw. Type is the runtime type, so
            // 5 gives System.Int32.
            Type = value.GetType();
            Value = value;
            // Value and Default start out equal, so the status is Default and nothing is dirty.
            Default = value;
            IsDirty = false;
            Status = SettingStatus.Default;
        }

        /// <summary>
        /// Constructor for loaded settings values.
        /// </summary>
        /// <param name="key">Key associated with setting.</param>
        /// <param name="value">Initial value.</param>
        /// <param name="def">Default value.</param>
        public SettingValue(string key, object value, object def)
        {
            Key = key;
            // Type comes from value, not def. A def of another type is accepted but never compares
            // equal to value.
            Type = value.GetType();
            Value = value;
            Default = def;
            IsDirty = false;
            // Uses Equals on the boxed values, so 5 against 5 gives Default, while 5 against 5L
            // gives UserSet because Int32 and Int64 differ. IsDirty stays false even for UserSet.
            Status = (value.Equals(def) ? SettingStatus.Default : SettingStatus.UserSet);
        }

        /// <summary>
        /// Gets or sets key associated with setting.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets <see cref="System.Type"/> associated with setting.
        /// </summary>
        public Type Type { get; set; }

        /// <summary>
        /// Gets or sets value of setting
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets default value.
        /// </summary>
        public object Default { get; set; }

        /// <summary>
        /// Gets or sets the status of the setting.
        /// </summary>
        public SettingStatus Status { get; set; }

        /// <summary>
        /// Gets or sets if setting is dirty (i.e. needs to be saved).
        /// </summary>
        public bool IsDirty { get; set; }
    }
}
