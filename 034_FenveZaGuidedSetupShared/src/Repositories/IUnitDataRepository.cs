/*
 * Unit data source: measurement unit lists filtered by angle or length, ratio types, precision
 * options and their text, resource patterns per unit type, and raw resource strings by key. The
 * list members return EnumComboItemDataModel items.
 */
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Units;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public interface IUnitDataRepository
    {
        string GetResourcesUnitTypePattern(UnitType unitType);

        IEnumerable<EnumComboItemDataModel<UnitType>> GetMeasurementUnits(bool isAngle, bool isLength);

        IEnumerable<EnumComboItemDataModel<RatioType>> RatioTypes { get; }

        IEnumerable<EnumComboItemDataModel<UnitPrecision>> UnitPrecisions { get; }

        string GetUnitPrecisionsText(UnitPrecision unitPrecision);

        string GetResourceString(string key);
    }
}
