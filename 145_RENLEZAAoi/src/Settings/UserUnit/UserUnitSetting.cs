/*
 * Keeps the user-unit choice as a device setting. The constructor reads the stored name under a
 * fixed key, falling back to the name of UserUnitType.Bar. It then selects the repository unit
 * whose value matches that name, ignoring case. The UserUnitSelected setter hands SetProperty a
 * callback that writes the new value back under the same key. The symbol for the selection is
 * looked up by key in a separate symbol list.
 */
using FenveZa.Connect.Extensions;

using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.ViewModels;

using System.Collections.Generic;
using System.Linq;

using UserUnitType = RENLEZA.Aoi.Enums.F600.UserUnitType;

namespace RENLEZA.Aoi.Settings.UserUnit
{
    public class UserUnitSetting : BindableBase, IUserUnitSetting
    {
        #region Attributes
        private readonly ISettingsProvider _settingsProvider;
        private readonly string _userUnitSelectedSetting = "80038808-9A4A-4EA5-8301-53BC572FD214";
        private NullableKeyValuePair<long, string> _userUnitSelected;
        private readonly List<NullableKeyValuePair<long, string>> _userUnitSymbols = new List<NullableKeyValuePair<long, string>>();
        #endregion //END Attributes

        #region CTor
        public UserUnitSetting(
            ISettingsProvider settingsProvider,
            IDataRepository dataRepository)
        {
            _settingsProvider = settingsProvider;

            var setting = _settingsProvider.ReadDeviceSetting(_userUnitSelectedSetting, UserUnitType.Bar.ToString());
            UserUnits = dataRepository.UserUnits;
            // SingleOrDefault leaves the selection null when nothing matches, and throws if more
            // than one unit value matches the stored string.
            UserUnitSelected = UserUnits.SingleOrDefault(x => string.Equals(x.Value.ToString(), setting, System.StringComparison.InvariantCultureIgnoreCase));
            _userUnitSymbols.AddRange(dataRepository.UserUnitSymbols);
        }
        #endregion //END CTor

        #region Implementation of IUserUnitSetting
        public IEnumerable<NullableKeyValuePair<long, string>> UserUnits { get; }

        public NullableKeyValuePair<long, string> UserUnitSelected
        {
            get { return _userUnitSelected; }
            set { SetProperty(ref _userUnitSelected, value, "UserUnitSelected", () => _settingsProvider.WriteDeviceSetting(_userUnitSelectedSetting, value.Value)); }
        }

        public string UserUnitSelectedSymbol
        {
            // Returns an empty string, never null, when nothing is selected or when no symbol
            // shares the selected key.
            get { return _userUnitSymbols.FirstOrDefault(u => UserUnitSelected != null && Equals(u.Key, UserUnitSelected.Key))?.Value ?? string.Empty; }
        }
        #endregion
    }
}
