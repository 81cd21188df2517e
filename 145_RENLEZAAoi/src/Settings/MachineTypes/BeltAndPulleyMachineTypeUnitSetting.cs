/*
 * Keeps the belt and pulley ratio and the user unit in device settings named for this machine
 * type, and restores them on construction. Reports the ratio as input over output.
 */
using FenveZa.Connect.Extensions;

using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Units;

namespace RENLEZA.Aoi.Settings.MachineTypes
{
    public sealed class BeltAndPulleyMachineTypeUnitSetting : MachineTypeUnitSettingBase, IBeltAndPulleyMachineTypeUnitSetting
    {
        private readonly IUnitsHelper _unitsHelper;

        #region CTor
        public BeltAndPulleyMachineTypeUnitSetting(
            ISettingsProvider settingsProvider,
            IDataRepository dataRepository,
            IUnitsHelper unitsHelper) :
            base(settingsProvider, dataRepository)
        {
            _unitsHelper = unitsHelper;

            RatioInputSettingName = DeviceSettingNames.BeltAndPulleyMachineTypeRatioInput;
            RatioOutputSettingName = DeviceSettingNames.BeltAndPulleyMachineTypeRatioOutput;
            UnitTypeSelectedSettingName = DeviceSettingNames.BeltAndPulleyMachineTypeSelectedMeasurementUnit;

            // Pulley sizes default to 1:1 when nothing is stored.
            RestoreInput(1);
            RestoreOutput(1);
            // The unit list is passed as a delegate, so it is fetched only when the base calls it;
            // degrees is the fallback unit.
            RestoreUnitType(() => dataRepository.GetMeasurementUnits(true, false), UnitType.Degree);
        }
        #endregion

        #region Implementation of IBeltAndPulleyMachineTypeUnitSetting

        /// <summary>
        /// Always succeeds; the result depends only on the target unit, not on the pulley ratio.
        /// </summary>
        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            // One output pulley revolution in the requested unit; e.g. 360 for degrees.
            result = _unitsHelper.Convert(1, UnitType.Revolution, toUnitType);
            return true;
        }

        /// <summary>
        /// Always succeeds. For example, an input of 3 and an output of 1 give 3, and the restored
        /// defaults give 1.
        /// </summary>
        public bool TryGetRatio(out double result)
        {
            result = RatioInput / RatioOutput;
            return true;
        }
        #endregion
    }
}
