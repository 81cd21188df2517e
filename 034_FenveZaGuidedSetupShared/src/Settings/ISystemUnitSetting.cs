/*
 * System unit setting with change notification: lists of unit precisions and unit types, a
 * settable selection for each, and a read-only description of the user unit type.
 */
using System.Collections.Generic;
using System.ComponentModel;

using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Units;

namespace FenveZa.GuidedSetup.Shared.Settings
{
    public interface ISystemUnitSetting : INotifyPropertyChanged
    {
        IEnumerable<EnumComboItemDataModel<UnitPrecision>> UnitPrecisions { get; }

        EnumComboItemDataModel<UnitPrecision> UnitPrecisionSelected { get; set; }

        IEnumerable<EnumComboItemDataModel<UnitType>> UnitTypes { get; }

        EnumComboItemDataModel<UnitType> UnitTypeSelected { get; set; }

        string UserUnitTypeDescription { get; }
    }
}
