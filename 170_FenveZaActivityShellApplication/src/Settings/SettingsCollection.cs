using System.Collections.Generic;

namespace FenveZa.ActivityShell.Application.Settings
{
    /// <summary>
    /// Collection of settings.
    /// </summary>
    public class SettingsCollection : Dictionary<string, SettingValue>
    {
        /// <summary>
        /// Constructor with no next setting specific.
        /// </summary>
        public SettingsCollection()
            : base()
        {
        }

        /// <summary>
        /// Constructor with initial capacity specified.
        /// </summary>
        /// <param name="capacity">Initial required capacity.</param>
        public SettingsCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Keys on setting.Key. Dictionary.Add throws ArgumentException when that key already
        /// exists and ArgumentNullException when it is null.
        /// </summary>
        public void Add(SettingValue setting)
        {
            this.Add(setting.Key, setting);
        }
        /// <summary>
        /// Entries from sc overwrite entries here with the same key, and keys found only here are
        /// kept. For example, {a:1,b:2} merged with {b:3,c:4} gives {a:1,b:3,c:4}. SettingValue
        /// objects are shared, not copied.
        /// </summary>
        public void Merge(SettingsCollection sc)
        {
            foreach(var kv in sc)
            {
                if(this.ContainsKey(kv.Key))
                {
                    this[kv.Key] = kv.Value;
                }
                else
                {
                    this.Add(kv.Key, kv.Value);
                }
            }
        }
    }
}
