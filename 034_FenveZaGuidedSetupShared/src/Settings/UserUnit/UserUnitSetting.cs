/*
 * Holds the user's chosen unit. It is loaded at construction from a device setting and written
 * back through the same setting key whenever the selection is set. The available units and their
 * symbols come from the data repository. The symbol for the current selection is looked up on each
 * read.
 */
namespace FenveZa.GuidedSetup.Shared.Settings.UserUnit
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using FenveZa.Connect.Extensions;
    using FenveZa.GuidedSetup.Shared.Enums;
    using FenveZa.GuidedSetup.Shared.Repositories;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

    public class UserUnitSetting : BindableBase, IUserUnitSetting
    {
        private readonly ISettingsProvider _settingsProvider;
        private readonly string _userUnitSelectedSetting = "80038808-9A4A-4EA5-8301-53BC572FD214";
        private readonly List<NullableKeyValuePair<long, string>> _userUnitSymbols = new List<NullableKeyValuePair<long, string>>();
        private NullableKeyValuePair<long, string> _userUnitSelected;

        public UserUnitSetting(
            ISettingsProvider settingsProvider,
            IUserUnitDataRepository dataRepository)
        {
            this._settingsProvider = settingsProvider;

            // Without a stored value, the name of UserUnitType.Bar is used as the default.
            var userUnitSelectedSetting = settingsProvider
                .ReadDeviceSetting(this._userUnitSelectedSetting, UserUnitType.Bar.ToString());

            this.UserUnits = dataRepository.UserUnits;
            // Goes through the property setter. The match compares each unit's Value as text,
            // ignoring case. The selection stays null when nothing matches, and SingleOrDefault
            // throws if more than one unit matches.
            this.UserUnitSelected = this.UserUnits.SingleOrDefault(
                x => string.Equals(x.Value.ToString(), userUnitSelectedSetting, StringComparison.InvariantCultureIgnoreCase));

            this._userUnitSymbols.AddRange(dataRepository.UserUnitSymbols);
        }

        public IEnumerable<NullableKeyValuePair<long, string>> UserUnits { get; }

        public NullableKeyValuePair<long, string> UserUnitSelected
        {
            get => this._userUnitSelected;
            set => this.SetProperty(
                ref this._userUnitSelected,
                value,
                action: () => this._settingsProvider.WriteDeviceSetting(this._userUnitSelectedSetting, value.Value));
        }

        /// <summary>
        /// Empty when nothing is selected or when no symbol shares the selected unit's Key.
        /// </summary>
        public string UserUnitSelectedSymbol => this._userUnitSymbols.FirstOrDefault(u => this.UserUnitSelected != null && Equals(u.Key, this.UserUnitSelected.Key))?.Value ?? string.Empty;
    }
}
