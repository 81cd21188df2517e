using System;

namespace FenveZa.Connect.Extensions.Settings
{
    /// <summary>
    /// A setting was written: its name as the caller gave it, and where.
    /// </summary>
    public class SettingsProviderEventArgs : EventArgs
    {
        public SettingsProviderEventArgs(string name, SettingContext context)
        {
            Name = name;
            Context = context;
        }

        public string Name { get; }

        public SettingContext Context { get; }
    }
}
