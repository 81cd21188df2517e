/*
 * Holds worm-drive unit settings with only ratio input, ratio output and measurement unit. There
 * is no ratio-type setting, so the ratio is always input over output. Input restores to 20 and
 * output to 1 by default, giving a default ratio of 20. The unit list comes from
 * GetMeasurementUnits(true, false), with degree as the default.
 */
using FenveZa.Connect.Extensions;

using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Units;

namespace RENLEZA.Aoi.Settings.MachineTypes
{
    public sealed class WormDriveMachineTypeUnitSetting : MachineTypeUnitSettingBase, IWormDriveMachineTypeUnitSetting
    {
        private readonly IUnitsHelper _unitsHelper;

        #region CTor
        public WormDriveMachineTypeUnitSetting(
            ISettingsProvider settingsProvider,
            IDataRepository dataRepository,
            IUnitsHelper unitsHelper) :
            base(settingsProvider, dataRepository)
        {
            _unitsHelper = unitsHelper;

            RatioInputSettingName = DeviceSettingNames.WormDriveMachineTypeRatioInput;
            RatioOutputSettingName = DeviceSettingNames.WormDriveMachineTypeRatioOutput;
            UnitTypeSelectedSettingName = DeviceSettingNames.WormDriveMachineTypeSelectedMeasurementUnit;

            RestoreInput(20);
            RestoreOutput(1);
            RestoreUnitType(() => dataRepository.GetMeasurementUnits(true, false), UnitType.Degree);
        }
        #endregion

        #region Implementation of IWormDriveMachineTypeUnitSetting

        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            // As with the gearbox, the per-revolution value is one revolution converted into
            // toUnitType, independent of the selected unit.
            result = _unitsHelper.Convert(1, UnitType.Revolution, toUnitType);
            return true;
        }

        public bool TryGetRatio(out double result)
        {
            result = RatioInput / RatioOutput;
            return true;
        }
        #endregion

    }
}
