/*
 * Keeps every setting in one in-memory SettingsCollection keyed by name and merges three sources
 * into it: values loaded from the provider, defaults registered in code, and values written at run
 * time. Load and RegisterSetting can run in either order; in both, the stored value stays and the
 * registered default and IsTransient flag are applied. UpdateStatus marks each setting as Default
 * or UserSet by comparing its value with its default, and it leaves a setting marked Other as it
 * is. Write and Reset raise SettingChanged. Save clears IsDirty on every setting and hands the
 * whole collection to the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace FenveZa.ActivityShell.Application.Settings
{
  /// <summary>
  /// Holds a set of settings in memory and loads/saves them through its ISettingsProvider.
  /// Settings equal to their registered default are not persisted (SaveNonDefaults).
  /// </summary>
  public class SettingsManager : ISettings
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly SettingsCollection _settings = new SettingsCollection();

    public ISettingsProvider SettingsProvider { get; set; }

    public event SettingChangedEventHandler SettingChanged;

    public bool Load()
    {
      if (SettingsProvider == null)
        return false;

      try
      {
        // Stored values replace the in-memory ones; defaults registered in code are kept.
        foreach (SettingValue loaded in SettingsProvider.Load().Values)
        {
          SettingValue current;
          // Registration can happen before Load, so the code default and IsTransient flag are
          // carried over to the loaded value.
          if (_settings.TryGetValue(loaded.Key, out current))
          {
            if (loaded.Default == null)
              loaded.Default = current.Default;
            loaded.IsTransient = current.IsTransient;
          }
          UpdateStatus(loaded);
          _settings[loaded.Key] = loaded;
        }
        return true;
      }
      catch (Exception ex)
      {
        Logger.Warn(ex, "Settings not loaded");
        // Settings merged before the failure stay in memory; only the return value reports it.
        return false;
      }
    }

    public bool Save()
    {
      if (SettingsProvider == null)
        return false;

      foreach (SettingValue setting in _settings.Values)
      {
        // Callers may change a SettingValue directly, so the status is worked out again here.
        UpdateStatus(setting);
        setting.IsDirty = false;
      }
      SettingsProvider.SaveNonDefaults(_settings);
      return true;
    }

    public bool Write(string key, int value)
    {
      return Write(key, (object)value);
    }

    public bool Write(string key, string value)
    {
      return Write(key, (object)value);
    }

    public bool Write(string key, string value, string defaultValue)
    {
      if (!Write(key, (object)value))
        return false;

      // The earlier Write has ensured the key exists, so the indexer cannot miss here.
      SettingValue setting = _settings[key];
      setting.Default = defaultValue;
      UpdateStatus(setting);
      return true;
    }

    public int ReadInt(string key, int defaultValue)
    {
      SettingValue setting = GetSetting(key);
      // Convert.ToInt32 throws when the stored value is a non-numeric string.
      return (setting == null || setting.Value == null) ? defaultValue : Convert.ToInt32(setting.Value);
    }

    public string ReadString(string key, string defaultValue)
    {
      SettingValue setting = GetSetting(key);
      return (setting == null || setting.Value == null) ? defaultValue : setting.Value.ToString();
    }

    public bool Exists(string key)
    {
      return key != null && _settings.ContainsKey(key);
    }

    public bool Erase(string key)
    {
      // Removing a setting raises no SettingChanged.
      return key != null && _settings.Remove(key);
    }

    public bool RegisterSetting(SettingValue setting)
    {
      if (setting == null || string.IsNullOrEmpty(setting.Key))
        return false;

      SettingValue current;
      // A setting already present keeps its value; a null default in the new registration leaves
      // the old default in place.
      if (_settings.TryGetValue(setting.Key, out current))
      {
        // Already known (e.g. loaded from the store): the stored value stays, the default is taken.
        if (setting.Default != null)
          current.Default = setting.Default;
        current.IsTransient = setting.IsTransient;
        UpdateStatus(current);
      }
      else
      {
        // A new setting goes in as given, with no status computed.
        _settings.Add(setting);
      }
      return true;
    }

    public bool RegisterSetting(string key, string value, string defaultValue)
    {
      return RegisterSetting(new SettingValue(key, value, defaultValue));
    }

    public void RegisterSettings(SettingsCollection settings)
    {
      foreach (SettingValue setting in settings.Values)
        RegisterSetting(setting);
    }

    public void RegisterSettings(ISettingsProvider source)
    {
      RegisterSettings(source.Load());
    }

    public bool Reset(string key)
    {
      return Reset(key, false);
    }

    public bool Reset(string key, bool deleteIfNoDefault)
    {
      SettingValue setting = GetSetting(key);
      if (setting == null)
        return false;

      if (setting.Default == null)
        return deleteIfNoDefault && Erase(key);

      object oldValue = setting.Value;
      setting.Value = setting.Default;
      setting.Status = SettingStatus.Default;
      setting.IsDirty = true;
      // Raised even when the value already equalled the default.
      RaiseSettingChanged(key, oldValue, setting.Value);
      return true;
    }

    public void ResetAll(bool deleteIfNoDefault)
    {
      // The keys are copied first because Reset may Erase entries during the loop.
      foreach (string key in _settings.Keys.ToList())
        Reset(key, deleteIfNoDefault);
    }

    public string this[string key]
    {
      get { return ReadString(key, null); }
      set { Write(key, value); }
    }

    public SettingValue GetSetting(string key)
    {
      SettingValue setting;
      return (key != null && _settings.TryGetValue(key, out setting)) ? setting : null;
    }

    public SettingsCollection GetSettings()
    {
      return _settings;
    }

    private bool Write(string key, object value)
    {
      if (string.IsNullOrEmpty(key) || value == null)
        return false;

      SettingValue setting = GetSetting(key);
      object oldValue = null;
      if (setting == null)
      {
        setting = new SettingValue(key, value);
        _settings.Add(setting);
      }
      else
      {
        oldValue = setting.Value;
        setting.Value = value;
        // The type follows the last write, so writing an int over a string changes it to Int32.
        setting.Type = value.GetType();
      }
      setting.IsDirty = true;
      UpdateStatus(setting);

      // For a new setting oldValue is null, so the event is always raised; writing 5 over 5 raises
      // nothing.
      if (!value.Equals(oldValue))
        RaiseSettingChanged(key, oldValue, value);
      return true;
    }

    private static void UpdateStatus(SettingValue setting)
    {
      // A setting marked Other keeps that status whatever its value.
      if (setting.Status != SettingStatus.Other)
        setting.Status = Equals(setting.Value, setting.Default) ? SettingStatus.Default : SettingStatus.UserSet;
    }

    private void RaiseSettingChanged(string key, object oldValue, object newValue)
    {
      SettingChanged?.Invoke(this, new SettingChangedEventArgs(key, oldValue, newValue));
    }
  }
}
