/*
 * Reads, writes, lists and removes named settings in one of three stores picked by SettingContext:
 * the device's property collection (Drive), the project's Meta dictionary (Project) or the user
 * application settings (Local). Every name passes through GetFullyQualifiedSettingName, so a plain
 * name lives under the provider's namespace while a leading slash addresses it absolutely. The
 * filter methods apply the same rule before regex matching with SettingNameMatch. Successful
 * writes raise WriteSettingSuccessfullyCompleted, and a reset of the device's property collection
 * is forwarded as Reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.PropertyCollection;
using FenveZa.Setup.Settings;
using FenveZa.Virgo.ProjectActivity;
using ISettingsProvider = FenveZa.Setup.Settings.ISettingsProvider;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Settings
{
  internal sealed class SettingsProvider : CTItem, ISettingsProvider
  {
    #region Private members

    /// <summary>
    /// Resolved from the IoC container under the key "UserSettings" in the constructor; backs the
    /// Local context.
    /// </summary>
    private ISettings _appSettings;
    private readonly IProject _project;
    private readonly IDevice _device;
    /// <summary>
    /// Prefix joined with a dot to every relative setting name, and used as the scope when
    /// filtering.
    /// </summary>
    private readonly string _namespace;

    #endregion Private members

    #region Constructor/Destructor

    public SettingsProvider(IProject project, IDevice device, string ns)
    {
      _project = project;
      _device = device;
      _namespace = ns;
      _appSettings = IoC.GetInstance<ISettings>("UserSettings");
            // The device is dereferenced without a null check, so a device must be supplied. Only
            // a property change named "PropertyCollection.Reset" is turned into a Reset event in
            // the Drive context, passing the change's sender as the origin.
            _device.PropertyChanged += (sender, args) =>
      {
        if (args.PropertyName == "PropertyCollection.Reset")
        {
          Reset?.Invoke(this, new SettingsProviderResetEventArgs(sender, SettingContext.Drive));
        }
      };
    }

    #endregion Constructor/Destructor

    #region ISettingsProvider Members

    public bool HasSetting(string name, SettingContext context = SettingContext.Local)
    {
      FenveZa.Common.Utils.General.Requires.NotNullOrEmpty(name, "name");
      name = GetFullyQualifiedSettingName(name);

      // A context outside the three handled cases falls through to false; Drive also yields false
      // when the device does not implement IPropertyCollection.
      switch (context)
      {
        case SettingContext.Drive:
          var pc = _device as IPropertyCollection;
          return pc != null && pc.HasProperty(name);

        case SettingContext.Project:
          return _project.Meta.ContainsKey(name);

        case SettingContext.Local:
          return _appSettings.Exists(name);
      }

      return false;
    }

    public T ReadSetting<T>(string name, T defaultValue = default(T), SettingContext context = SettingContext.Local)
    {
      FenveZa.Common.Utils.General.Requires.NotNullOrEmpty(name, "name");
      name = GetFullyQualifiedSettingName(name);

      object value = null;

      switch (context)
      {
        case SettingContext.Drive:
          var pc = _device as IPropertyCollection;
          value = pc?.GetPropertyValue(name);
          break;

        case SettingContext.Project:
          _project.Meta.TryGetValue(name, out value);
          break;

        case SettingContext.Local:
          // A Local value is only taken when its stored type equals T exactly, so a setting stored
          // as int and read as long returns the default; WriteSetting resets an existing setting's
          // type to T to keep this aligned.
          SettingValue setting = _appSettings.GetSetting(name);
          if (setting != null && setting.Type == typeof(T))
            value = setting.Value;
          break;
      }

      if (value != null)
      {
        try
        {
          // Values from every store are converted with invariant culture, so a Drive string "1.5"
          // read as double gives 1.5. A failed conversion, such as "abc" to int, is swallowed and
          // the default is returned.
          return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
        catch { }
      }

      return defaultValue;
    }

    /// <summary>
    /// Written in the same three places ReadSetting reads from; a Drive value is kept as an
    /// invariant-culture string, which ReadSetting converts back.
    /// </summary>
    public bool WriteSetting<T>(string name, T value, SettingContext context = SettingContext.Local)
    {
      FenveZa.Common.Utils.General.Requires.NotNullOrEmpty(name, "name");
      string fullName = GetFullyQualifiedSettingName(name);
      bool written = false;

      switch (context)
      {
        case SettingContext.Drive:
          var pc = _device as IPropertyCollection;
          if (pc != null)
          {
            pc.SetProperty(fullName, Convert.ToString(value, CultureInfo.InvariantCulture));
            written = true;
          }
          break;

        case SettingContext.Project:
          _project.Meta[fullName] = value;
          written = true;
          break;

        case SettingContext.Local:
          SettingValue setting = _appSettings.GetSetting(fullName);
          if (setting == null)
          {
            // A new Local setting is only registered for a non-null value, and success then
            // depends on the result of RegisterSetting; writing null for an unknown name returns
            // false and raises no event.
            written = value != null && _appSettings.RegisterSetting(new SettingValue(fullName, value));
          }
          else
          {
            // An existing setting takes the new type T, so a later ReadSetting<T> with the same T
            // finds a matching type.
            setting.Type = typeof(T);
            setting.Value = value;
            written = true;
          }
          break;
      }

      if (written)
      {
        // The event carries the name as the caller passed it, not the namespace-qualified name.
        WriteSettingSuccessfullyCompleted?.Invoke(this, new SettingsProviderEventArgs(name, context));
      }

      return written;
    }

    public IDictionary<string, object> GetSettings(string filter, SettingContext context = SettingContext.Local)
    {
      Dictionary<string, object> settings = new Dictionary<string, object>();

      // An empty filter or "*" becomes the regex ".*", which matches every name in scope.
      if (string.IsNullOrEmpty(filter) || filter == "*")
      {
        filter = ".*";
      }

      // Settings acquired using the absolute scope (not prefixed with the namespace)
      // will have the returned keys not prefixed with the namespace too
      string scope = filter.StartsWith("/")
        ? string.Empty
        : this._namespace + ".";

      if (scope.Length == 0)
      {
        filter = filter.TrimStart('/');
      }

      switch (context)
      {
        case SettingContext.Local:
          foreach (var setting in _appSettings.GetSettings().Where(s => this.SettingNameMatch(s.Key, filter, scope)))
          {
            // Returned keys drop the scope prefix. With namespace N and filter "Motor", key
            // "N.Motor.Speed" is matched on "Motor.Speed" and returned as "Motor.Speed"; with
            // filter "/Motor" the scope is empty and the full key comes back.
            settings.Add(setting.Key.Substring(scope.Length), setting.Value.Value);
          }
          break;

        case SettingContext.Drive:
          var pc = _device as IPropertyCollection;
          // Without a property collection on the device, the Drive case returns an empty
          // dictionary.
          if (pc != null)
          foreach (var property in pc.PropertyCollection.Where(p => this.SettingNameMatch(p.Name, filter, scope)))
          {
            settings.Add(property.Name.Substring(scope.Length), property.Value);
          }
          break;

        case SettingContext.Project:
          foreach (var property in _project.Meta.Where(p => this.SettingNameMatch(p.Key, filter, scope)))
          {
            settings.Add(property.Key.Substring(scope.Length), property.Value);
          }
          break;
      }

      return settings;
    }

    /// <summary>
    /// Removes one qualified name from the chosen store; Drive is skipped silently when the device
    /// has no property collection.
    /// </summary>
    public void ClearSetting(string name, SettingContext context)
    {
      Common.Utils.General.Requires.NotNullOrEmpty(name, "name");
      name = GetFullyQualifiedSettingName(name);

      switch (context)
      {
        case SettingContext.Drive:
          var pc = _device as IPropertyCollection;
          pc?.RemoveProperty(name);
          break;

        case SettingContext.Project:
          _project.Meta.Remove(name);
          break;

        case SettingContext.Local:
          _appSettings.Erase(name);
          break;
      }
    }

    public void ClearSettings(string filter, SettingContext context)
    {
      if (string.IsNullOrEmpty(filter) || filter == "*")
      {
        filter = ".*";
      }

      // Settings acquired using the absolute scope (not prefixed with the namespace)
      // will have the returned keys not prefixed with the namespace too
      string scope = filter.StartsWith("/")
        ? string.Empty
        : this._namespace + ".";

      if (scope.Length == 0)
      {
        filter = filter.TrimStart('/');
      }

      switch (context)
      {
        case SettingContext.Local:
          // Matching keys are copied into a list before erasing, so the store is not modified
          // while its enumeration is still running; the same holds for Drive and Project below.
          foreach (var setting in _appSettings.GetSettings().Where(s => this.SettingNameMatch(s.Key, filter, scope)).Select(s => s.Key).ToList())
          {
            _appSettings.Erase(setting);
          }
          break;

        case SettingContext.Drive:
          var pc = _device as IPropertyCollection;
          if (pc != null)
          {
            foreach (var propertyName in pc.PropertyCollection.Where(p => this.SettingNameMatch(p.Name, filter, scope)).Select(p => p.Name).ToList())
            {
              pc.RemoveProperty(propertyName);
            }
          }
          break;

        case SettingContext.Project:
          foreach (var property in _project.Meta.Where(p => this.SettingNameMatch(p.Key, filter, scope)).Select(p => p.Key).ToList())
          {
            _project.Meta.Remove(property);
          }
          break;
      }
    }

    /// <summary>
    /// Occurs when the setting write is successfully completed.
    /// </summary>
    public event EventHandler<SettingsProviderEventArgs> WriteSettingSuccessfullyCompleted;

    /// <summary>
    /// Occurs when the settings have been reset.
    /// </summary>
    /// <remarks>
    /// Reset settings should be re-read by the application from
    /// default values.
    /// </remarks>
    public event EventHandler<SettingsProviderResetEventArgs> Reset;

    #endregion ISettingsProvider Members

    #region Private methods

    /// <summary>
    /// With namespace N, "Speed" becomes "N.Speed" while "/Global.Speed" becomes "Global.Speed".
    /// Only one leading slash is removed here, unlike the filter methods, which trim all of them.
    /// </summary>
    private string GetFullyQualifiedSettingName(string name)
    {
      if (name.StartsWith("/"))
      {
        name = name.Substring(1);
      }
      else
      {
        name = string.Concat(this._namespace, ".", name);
      }

      return name;
    }

    private bool SettingNameMatch(string name, string pattern, string scope)
    {
      if (scope.Length > 0)
      {
        // Regex.IsMatch is unanchored, so the pattern may match anywhere in the remainder: pattern
        // "Speed" accepts "N.Motor.Speed" under scope "N.". In the relative case, names outside
        // the namespace are rejected before any matching.
        return name.StartsWith(scope) && Regex.IsMatch(name.Substring(scope.Length), pattern);
      }
      else
      {
        return Regex.IsMatch(name, pattern);
      }
    }

    #endregion Private methods
  }
}
