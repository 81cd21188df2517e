/*
 * User unit setting that offers combo items of user unit types, the selected item and its symbol,
 * and notifies bound views of changes.
 */
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Enums.F600;
using System.Collections.Generic;
using System.ComponentModel;

namespace RENLEZA.Aoi.Settings
{
    public interface IUserUnitSetting : INotifyPropertyChanged
    {
        IEnumerable<EnumComboItemDataModel<UserUnitType>> UserUnits { get; }

        EnumComboItemDataModel<UserUnitType> UserUnitSelected { get; set; }

        string UserUnitSelectedSymbol { get; }
    }
}
