/*
 * Holds the selected user unit and its display symbol, backed by a device setting. The constructor
 * reads the stored enum name, defaulting to the name of UserUnitType.Bar. It then picks the
 * matching item from the repository's unit list and copies the repository's symbol pairs. Setting
 * UserUnitSelected writes the new item's name back under the same key, so a later construction
 * restores it.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Settings
{
    public class UserUnitSetting : BindableBase, IUserUnitSetting
    {
        private readonly ISettingsProvider _settingsProvider;

        /// <summary>
        /// Fixed key under which the selected unit's enum name is stored and read.
        /// </summary>
        private readonly string _userUnitSelectedSetting =
            "80038808-9A4A-4EA5-8301-53BC572FD214";

        private readonly List<NullableKeyValuePair<long, string>>
            _userUnitSymbols = new List<NullableKeyValuePair<long, string>>();

        private EnumComboItemDataModel<UserUnitType> _userUnitSelected;

        public UserUnitSetting(ISettingsProvider settingsProvider, IDataRepository dataRepository)
        {
            _settingsProvider = settingsProvider;
            var setting = _settingsProvider.ReadDeviceSetting(_userUnitSelectedSetting,
                UserUnitType.Bar.ToString());
            UserUnits = dataRepository.UserUnits;
            // UserUnits must be assigned first because the lookup runs over it. A stored name with
            // no match leaves the selection null, and SingleOrDefault throws if two items share
            // the name.
            UserUnitSelected = UserUnits.SingleOrDefault(x => Equals(x.Item.ToString(), setting));
            _userUnitSymbols.AddRange(dataRepository.UserUnitSymbols);
        }

        public EnumComboItemDataModel<UserUnitType> UserUnitSelected
        {
            get { return _userUnitSelected; }
            set
            {
                SetProperty(ref _userUnitSelected, value, "UserUnitSelected", () =>
                {
                    _settingsProvider.WriteDeviceSetting(_userUnitSelectedSetting, value.Item.ToString());
                });
            }
        }

        public IEnumerable<EnumComboItemDataModel<UserUnitType>> UserUnits { get; }

        public string UserUnitSelectedSymbol
        {
            get
            {
                // Looks the symbol up by the enum's numeric value; no match, or no unit selected,
                // gives an empty string.
                return _userUnitSymbols.FirstOrDefault(
                    u => UserUnitSelected != null && Equals(u.Key, (long) UserUnitSelected.Item))?.Value ?? string.Empty;
            }
        }
    }
}
