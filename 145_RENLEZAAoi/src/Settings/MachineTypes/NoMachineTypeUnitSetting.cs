/*
 * Represents having no machine type. Only the measurement-unit setting key is assigned and nothing
 * is restored. Both queries report failure with NaN, so callers have no distance per revolution
 * and no ratio to apply.
 */
using FenveZa.Connect.Extensions;

using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Units;

namespace RENLEZA.Aoi.Settings.MachineTypes
{
    public sealed class NoMachineTypeUnitSetting : MachineTypeUnitSettingBase, INoMachineTypeUnitSetting
    {
        #region CTor
        public NoMachineTypeUnitSetting(
            ISettingsProvider settingsProvider,
            IDataRepository dataRepository) :
            base(settingsProvider, dataRepository)
        {
            UnitTypeSelectedSettingName = DeviceSettingNames.NoMachineTypeSelectedMeasurementUnit;
        }
        #endregion

        #region Implementation of INoMachineTypeUnitSetting

        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            // NaN carries through any arithmetic, so a caller that ignores the false return gets
            // NaN rather than a usable number.
            result = double.NaN;
            return false;
        }

        public bool TryGetRatio(out double result)
        {
            result = double.NaN;
            return false;
        }
        #endregion
    }
}
