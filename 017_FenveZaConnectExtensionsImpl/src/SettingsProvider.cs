using FenveZa.ActivityShell.Application.Settings;
using FenveZa.Common.Utils.General;
using FenveZa.Connect.Extensions.Settings;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using FenveZa.Virgo.ProjectActivity;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace FenveZa.Connect.Extensions.Impl
{
    /// <summary>
    /// Contrôles de support permettant à l'utilisateur de stocker des données d'extension propres à son usage dans les
    /// paramètres à différentes étendues au sein de l'application.
    /// 
    /// Les clés de paramètres sont des identifiants comme "Navigateur.LargeurFavori"
    /// </summary>
    internal sealed class SettingsProvider : ISettingsProvider
    {
        #region Fields
        private ISettings _appSettings;
        private readonly IProject _project;
        private readonly IDevice _device;
        private readonly string _namespace; 
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs a settings interface to <see cref="ProjectSettings"/> and <see cref="Device"/> level properties
        /// for our <paramref name="ns"/>, which will be used for classifying all setting keys that are read and
        /// written.
        /// </summary>
        /// <param name="project">
        /// The project for which settings will be accessed.
        /// </param>
        /// <param name="device">
        /// The device for which settings will be accessed.
        /// </param>
        /// <param name="ns">
        /// The namespace underwhich all settings read or written will be stored.
        /// </param>
        public SettingsProvider(IProject project, IDevice device, string ns)
        {
            _project = project;
            _device = device;
            _namespace = ns;
            
            // User-scope settings come from the container instance registered under the
            // "UserSettings" key, shared with the rest of the application rather than owned by
            // this provider.
            _appSettings = IoC.GetInstance<ISettings>("UserSettings"); 
        }

        #endregion Constructor

        #region ISettingsProvider Members

        /// <inheritdoc/>
        public bool HasSetting(string name, SettingContext context = SettingContext.User)
        {
            // Like the read, write and clear methods, the name is prefixed with the extension
            // namespace.
            name = GetFullyQualifiedSettingName(name);

            switch (context)
            {
                case SettingContext.Device:
                    // A device that does not expose a property collection simply has no
                    // device-scope settings, so this returns false rather than throwing.
                    var devicePropertyStore = _device as IPropertyCollection;
                    return devicePropertyStore != null && devicePropertyStore.HasProperty(name);

                case SettingContext.Project:
                    return _project.Meta.ContainsKey(name);

                case SettingContext.User:
                    return _appSettings.Exists(name);

                default:
                    return false;
            }
        }

        /// <inheritdoc/>
        public T ReadSetting<T>(string name, T defaultValue = default(T), SettingContext context = SettingContext.User)
        {
            Requires.NotNullOrEmpty(name, "name");

            // On qualifie le nom du paramètre afin de garantir l'absence de collision avec un paramètre existant,
            // et afin de garder trace de l'extension qui a stocké ce paramètre
            name = GetFullyQualifiedSettingName(name);

            object settingValue = null;

            switch (context)
            {
                case SettingContext.Device:
                    // A device without a property collection leaves the value null, so the caller
                    // gets its default value.
                    settingValue = (_device as IPropertyCollection)?.GetPropertyValue(name);
                    break;

                case SettingContext.Project:
                    _project.Meta.TryGetValue(name, out settingValue);
                    break;

                case SettingContext.User:
                    SettingValue sv = _appSettings.GetSetting(name);
                    // A user setting stored under a different type is treated as missing. An int
                    // written earlier and read back as a string returns the default.
                    if (sv != null && sv.Type == typeof(T))
                    {
                        settingValue = sv.Value;
                    }
                    break;
            }

            if (settingValue != null)
            {
                try
                {
                    // Convert.ChangeType fails for non-convertible values, for example "abc" read
                    // as int. Any failure falls through to the default value instead of reaching
                    // the extension.
                    return (T)Convert.ChangeType(settingValue, typeof(T));
                }
                catch
                {
                }
            }

            return defaultValue;
        }

        /// <inheritdoc/>
        public bool WriteSetting<T>(string name, T value, SettingContext context = SettingContext.User)
        {
            Requires.NotNullOrEmpty(name, "name");

            // The event is raised with the short name the caller passed. The stored key is the
            // qualified one.
            string fqsName = GetFullyQualifiedSettingName(name);

            // Seuls les types primitifs, String, Decimal et PValue sont acceptés, quelle que soit l'étendue
            var paramType = typeof(T);
            // Other types are rejected before any store is touched, so a false return means
            // nothing was written and no event was raised.
            if (
                !paramType.IsPrimitive && paramType != typeof(string) && paramType != typeof(decimal)
                && paramType != typeof(PValue)
                )
            {
                return false;
            }

            switch (context)
            {
                case SettingContext.Device:
                    var devicePropertyStore = _device as IPropertyCollection;
                    if (devicePropertyStore == null)
                    {
                        return false;
                    }

                    // On a device, writing null removes the property. Any other value is stored as
                    // its ToString() text, so a later read relies on ChangeType parsing that text
                    // back.
                    if (value == null)
                    {
                        devicePropertyStore.RemoveProperty(fqsName);
                    }
                    else
                    {
                        devicePropertyStore.SetProperty(fqsName, value.ToString(), true);
                    }

                    break;

                case SettingContext.Project:
                    // Project metadata keeps the typed object itself, including null, instead of
                    // removing the key.
                    _project.Meta[fqsName] = value;
                    break;

                case SettingContext.User:
                    // The user settings instance is fetched again here if it is null, but the
                    // other methods use the field without this check.
                    if (_appSettings == null)
                    {
                        _appSettings = IoC.GetInstance<ISettings>("UserSettings");
                    }

                    SettingValue sv = _appSettings.GetSetting(fqsName);
                    if (sv == null)
                    {
                        _appSettings.RegisterSetting(new SettingValue(fqsName, value));
                    }
                    else
                    {
                        // The stored type is overwritten too, so later reads must ask for this
                        // same T to get the value back.
                        sv.Type = paramType;
                        sv.Value = value;
                        sv.IsDirty = true;
                    }

                    break;

                default:
                    return false;
            }

            // Raise event to notify that a setting value has been modified (set to a new value) and acknowledged
            WriteSettingSuccessfullyCompleted?.Invoke(this, new SettingsProviderEventArgs(name, context));
            return true;
        }

        /// <inheritdoc/>
        public IDictionary<string, object> GetSettings(string filter, SettingContext context = SettingContext.User)
        {
            var settings = new Dictionary<string, object>();
            // An empty filter or "*" means match everything. The filter is treated as a regular
            // expression, so a plain "*" would not be a valid pattern.
            if (string.IsNullOrEmpty(filter) || filter == "*")
            {
                filter = ".*";
            }

            // A leading '/' searches the whole global key space. Otherwise only keys under
            // "<namespace>." are considered, and that prefix is stripped from the keys returned.
            // For example, with namespace "Nav", the key "Nav.Width" comes back as "Width".
            string scope = filter.StartsWith("/") ? string.Empty : $"{_namespace}.";
            if (scope.Length == 0)
            {
                filter = filter.TrimStart('/');
            }
            switch (context)
            {
                case SettingContext.User:

                        foreach (var setting in _appSettings.GetSettings().Where(s => SettingNameMatch(s.Key, filter, scope)))
                        {
                            // Dictionary.Add throws if two keys match to the same name. Keys in
                            // one store are already distinct, so this cannot happen within one
                            // scope.
                            settings.Add(setting.Key.Substring(scope.Length), setting.Value.Value);
                        }

                    break;

                case SettingContext.Device:
                    var propertyCollection = (_device as IPropertyCollection)?
                       .PropertyCollection
                       .Where(p => SettingNameMatch(p.Name, filter, scope));
                    if (propertyCollection != null)
                    {
                        foreach (var propertyItem in propertyCollection)
                        {
                            settings.Add(propertyItem.Name.Substring(scope.Length), propertyItem.Value);
                        }
                    }

                    break;

                case SettingContext.Project:
                    foreach (var setting in _project.Meta.Where(
                            p => this.SettingNameMatch(p.Key, filter, scope)))
                    {
                        settings.Add(setting.Key.Substring(scope.Length), setting.Value);
                    }
                    break;
            }

            return settings;
        }

        /// <inheritdoc/>
        public void ClearSetting(string name, SettingContext context)
        {
            Requires.NotNullOrEmpty(name, "name");

            name = this.GetFullyQualifiedSettingName(name);

            switch (context)
            {
                case SettingContext.User:
                    _appSettings.Erase(name);
                    break;

                case SettingContext.Device:
                    var devicePropertyStore = _device as IPropertyCollection;
                    devicePropertyStore?.RemoveProperty(name);

                    break;

                case SettingContext.Project:
                    _project.Meta.Remove(name);
                    break;
            };
        }

        /// <inheritdoc/>
        public void ClearSettings(string filter, SettingContext context)
        {
            if (string.IsNullOrEmpty(filter) || filter == "*")
            {
                filter = ".*";
            }

            string scope = filter.StartsWith("/") ? string.Empty : $"{_namespace}.";
            if (scope.Length == 0)
            {
                filter = filter.TrimStart('/');
            }
            switch (context)
            {
                case SettingContext.User:
                    // The matches are copied into a list first, because erasing entries while
                    // enumerating the live collection would change it during iteration.
                    foreach (var settingName in _appSettings.GetSettings()
                        .Where(s => SettingNameMatch(s.Key, filter, scope))
                        .Select(s => s.Key)
                        .ToList())
                    {
                        _appSettings.Erase(settingName);
                    }

                    break;

                case SettingContext.Device:
                    var devicePropertyStore = _device as IPropertyCollection;
                    if (devicePropertyStore != null)
                    {
                        foreach (var key in devicePropertyStore.PropertyCollection
                            .Where(p => SettingNameMatch(p.Name, filter, scope))
                            .Select(p => p.Name)
                            .ToList())
                        {
                            devicePropertyStore.RemoveProperty(key);
                        }
                    }

                    break;

                case SettingContext.Project:
                    foreach (string key in _project.Meta
                        .Where(p => SettingNameMatch(p.Key, filter, scope))
                        .Select(p => p.Key)
                        .ToList())
                    {
                        _project.Meta.Remove(key);
                    }

                    break;

            };
        }

        /// <inheritdoc/>
        public event EventHandler<SettingsProviderEventArgs> WriteSettingSuccessfullyCompleted;
        #endregion

        #region Private Helpers
        /// <summary>
        /// Initialisation du nom FQ des paramètres.
        /// </summary>
        /// <param name="name"> Propriété globale à usage de la vue, par exemple "MIN_SPEED" ou "GetCAN.SpecialFunction" </param>
        /// <returns> 
        /// Namespace the setting with the extension namespace unless it is defined in global space using First character as / e.g. "/MIN_SPEED" or "/GetCAN.SpecialFunction". 
        /// </returns>
        private string GetFullyQualifiedSettingName(string name)
        {
            // A leading '/' bypasses the namespace. For example, "/MIN_SPEED" is stored as
            // "MIN_SPEED", and with namespace "Nav", "Width" is stored as "Nav.Width".
            if (name.StartsWith("/"))
            {
                return name.Substring(1);
            }

            return _namespace + "." + name;
        }

        /// <summary>
        /// The pattern is matched against the name with the scope prefix removed. Regex.IsMatch
        /// looks for a match anywhere, so "Wid" also matches "Width" unless the pattern is
        /// anchored.
        /// </summary>
        private bool SettingNameMatch(string name, string pattern, string scope)
        {
            if (scope.Length > 0)
            {
                return name.StartsWith(scope)
                    && Regex.IsMatch(name.Substring(scope.Length), pattern);
            }
            else
            {
                return Regex.IsMatch(name, pattern);
            }
        }
        #endregion Private Helpers
    }
}
