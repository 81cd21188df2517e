/*
 * Machine-type unit setting: selectable unit types, plus Try-pattern queries for the ratio and for
 * user units per revolution in a target unit type. It declares its own PropertyChanged event and
 * separate ratio and unit-type selection events.
 */
using System.Collections.Generic;
using System.ComponentModel;

using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Units;

namespace FenveZa.GuidedSetup.Shared.Settings
{
    public interface IMachineTypeUnitSetting
    {
        bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result);

        bool TryGetRatio(out double result);

        IEnumerable<EnumComboItemDataModel<UnitType>> UnitTypeList { get; }

        EnumComboItemDataModel<UnitType> UnitTypeSelected { get; set; }

        event PropertyChangedEventHandler RatioTypeSelectedChanged;

        event PropertyChangedEventHandler UnitTypeSelectedChanged;

        event PropertyChangedEventHandler PropertyChanged;
    }
}
