/*
 * Event arguments raised by settings providers: a reset carries a context object and its
 * SettingContext, while a single-setting event carries the setting's name and its SettingContext.
 * All values are fixed at construction and exposed read-only.
 */
using System;

namespace FenveZa.Setup.Settings
{
    public class SettingsProviderResetEventArgs : EventArgs
    {
        public SettingsProviderResetEventArgs(object contextObject, SettingContext context)
        {
            ContextObject = contextObject;
            Context = context;
        }

        public SettingContext Context { get; }
        public object ContextObject { get; }
    }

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
