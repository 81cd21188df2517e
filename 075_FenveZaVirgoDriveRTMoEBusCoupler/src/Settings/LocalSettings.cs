/*
 * Persists the last deploy address and the last file path in the imported user settings store,
 * under keys that share one prefix. The getters fall back to a built-in default address and to the
 * user's Personal folder when nothing is stored. The setters write straight through to the store.
 */
namespace FenveZa.Virgo.Drive.RTMoEBusCoupler.Settings
{
    using System;
    using System.ComponentModel.Composition;
    using ActivityShell.Application.Settings;
    using Core;

    internal class LocalSettings
    {
        private const string DefaultIPAddress = "192.168.1.100";
        private const string BaseSettingKey = "Tools.Commands.DeployBCConfig.";
        private const string LastAddressSettingKey = BaseSettingKey + "LastAddress";
        private const string LastFilePathSettingKey = BaseSettingKey + "LastPath";

        [Import("UserSettings", typeof(ISettings))]
        private ISettings _userSettings;

        internal string LastAddress
        {
            get => _userSettings.ReadString(LastAddressSettingKey, DefaultIPAddress);
            set => _userSettings.Write(LastAddressSettingKey, value);
        }

        internal string LastPath
        {
            get => _userSettings.ReadString(LastFilePathSettingKey,
                Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            set => _userSettings.Write(LastFilePathSettingKey, value);
        }

        internal LocalSettings()
        {
            // Imports must be satisfied here, because both properties dereference _userSettings.
            IoC.SatisfyImports(this);
        }
    }
}
