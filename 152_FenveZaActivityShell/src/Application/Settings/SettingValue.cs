using System;

namespace FenveZa.ActivityShell.Application.Settings
{
  /// <summary>
  /// Class that represents a single setting.
  /// </summary>
  public class SettingValue
  {
    /// <summary>
    /// Initialises a new instance of the SettingValue class with default (null) values.
    /// </summary>
    public SettingValue() { }
    
    /// <summary>
    /// Initialises a new instance of the SettingValue class with the specified key and value pair. 
    /// Note that this defines the default value to be the same as the value, and the status to be UserSet.
    /// </summary>
    /// <param name="key">The key value for the setting.</param>
    /// <param name="value">The value of the setting.</param>
    public SettingValue(string key, object value)
    {
      // value must not be null, since Type is taken from it. Default is left null and Status is
      // UserSet, whatever the value is.
      Key       = key;
      Type      = value.GetType();
      Value     = value;
      Default   = null;
      IsDirty   = false;
      Status    = SettingStatus.UserSet;
    }

    /// <summary>
    /// Initialises a new instance of the SettingValue class with the specified key, value and default values.
    /// </summary>
    /// <param name="key">The key value for the setting.</param>
    /// <param name="value">The value of the setting.</param>
    /// <param name="def">The default value of the setting.</param>
    public SettingValue(string key, object value, object def)
    {
      Key       = key;
      // value must not be null, since Type is taken from it.
      Type      = value.GetType();
      Value     = value;
      Default   = def;
      IsDirty   = false;
      // Status is Default only when value.Equals(def) is true; a boxed int 5 equals 5, but 5 and
      // 5L do not, so that pair gives UserSet.
      Status    = ((value.Equals(def)) ? SettingStatus.Default : SettingStatus.UserSet);
    }

    /// <summary>
    /// The key for the configuration setting.
    /// </summary>
    public string Key { get; set; }

    /// <summary>
    /// The type of the configuration setting.
    /// </summary>
    public Type Type { get; set; }

    /// <summary>
    /// The value of the configuration setting.
    /// </summary>
    public object Value { get; set; }

    /// <summary>
    /// The default value for the configuration setting.
    /// </summary>
    public object Default { get; set; }

    /// <summary>
    /// The status of the setting.
    /// </summary>
    public SettingStatus Status { get; set; }

    /// <summary>
    /// Whether the setting has been updated to an unsaved value.
    /// </summary>
    public bool IsDirty { get; set; }

    /// <summary>
    /// For run time only (not persisted) settings
    /// </summary>
    public bool IsTransient { get; set; }
  }
}
