using System.Collections.Generic;

namespace FenveZa.ActivityShell.Application.Settings
{
  /// <summary>
  /// Class that represents a set of configuration data, as a set.
  /// </summary>
  public class SettingsCollection : Dictionary<string, SettingValue>
  {
    /// <summary>
    /// Initialises a new instance of the SettingsCollection class, with no settings and no capacity.
    /// </summary>
    public SettingsCollection() : base() { }
    
    /// <summary>
    /// Initialises a new instance of the SettingsCollection class with the defined capacity.
    /// </summary>
    /// <param name="capacity">The initial capacity of the collection.</param>
    public SettingsCollection(int capacity) : base(capacity) { }
    
    /// <summary>
    /// Adds a setting to the collection.
    /// </summary>
    /// <param name="setting"></param>
    public void Add(SettingValue setting)
    {
      // Uses setting.Key as the dictionary key; a duplicate key throws ArgumentException, as
      // Dictionary.Add does.
      base.Add(setting.Key, setting);
    }

        /// <summary>
        /// Merges the the settings collection with another set.
        /// </summary>
        /// <param name="sc">The SettingsCollection to merge with the current set.</param>
        public void Merge(SettingsCollection sc)
    {
      // Entries from sc overwrite same-key entries here. The SettingValue objects are shared
      // between both collections, not copied.
      foreach (var item in sc)
      {
        if (ContainsKey(item.Key))
          this[item.Key] = item.Value;
        else
          Add(item.Key, item.Value);
      }
    }
  }
}
