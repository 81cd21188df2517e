using FenveZa.Connect.Extensions;

using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Units;

namespace RENLEZA.Aoi.Settings.MachineTypes
{
    /// <summary>
    /// The setting while no machine type is chosen yet: nothing is stored and no ratio or units per
    /// revolution can be given.
    /// </summary>
    public sealed class NoSelectionTypeUnitSetting : MachineTypeUnitSettingBase, INoSelectionTypeUnitSetting
    {
        public NoSelectionTypeUnitSetting(
            ISettingsProvider settingsProvider,
            IDataRepository dataRepository) :
            base(settingsProvider, dataRepository)
        {
        }

        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            result = double.NaN;
            return false;
        }

        public bool TryGetRatio(out double result)
        {
            result = double.NaN;
            return false;
        }
    }
}
