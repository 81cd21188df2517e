/*
 * Holds unit settings for a plain gearbox. The constructor assigns keys for ratio input, ratio
 * output, ratio type and measurement unit. It then restores input and output with a default of 1,
 * then the ratio type, then the unit from GetMeasurementUnits(true, false) with degree as the
 * default. There is no circumference or pitch, so the per-revolution amount is simply one
 * revolution expressed in the requested unit.
 */
using FenveZa.Connect.Extensions;

using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Units;

namespace RENLEZA.Aoi.Settings.MachineTypes
{
    public sealed class StandardGearboxRatioMachineTypeUnitSetting : MachineTypeUnitSettingBase, IStandardGearboxRatioMachineTypeUnitSetting
    {
        private readonly IUnitsHelper _unitsHelper;

        #region CTor
        public StandardGearboxRatioMachineTypeUnitSetting(
            ISettingsProvider settingsProvider,
            IDataRepository dataRepository,
            IUnitsHelper unitsHelper) :
            base(settingsProvider, dataRepository)
        {
            _unitsHelper = unitsHelper;

            RatioInputSettingName = DeviceSettingNames.StandardGearboxMachineTypeRatioInput;
            RatioOutputSettingName = DeviceSettingNames.StandardGearboxMachineTypeRatioOutput;
            RatioTypeSelectedSettingName = DeviceSettingNames.StandardGearboxMachineTypeRatioType;
            UnitTypeSelectedSettingName = DeviceSettingNames.StandardGearboxMachineTypeSelectedMeasurementUnit;

            RestoreInput(1);
            RestoreOutput(1);
            RestoreRatioType();
            RestoreUnitType(() => dataRepository.GetMeasurementUnits(true, false), UnitType.Degree);
        }
        #endregion

        #region Implementation of IStandardGearboxRatioMachineTypeUnitSetting

        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            // Ignores the selected unit: one revolution is converted straight into toUnitType, so
            // the result depends only on the requested unit. Always returns true.
            result = _unitsHelper.Convert(1, UnitType.Revolution, toUnitType);
            return true;
        }

        public bool TryGetRatio(out double result)
        {
            // Speed and Revolution use input over output, and Tooth uses output over input. Any
            // other value returns false with NaN.
            switch (RatioTypeSelected.Item)
            {
                case RatioType.Speed:
                    result = RatioInput / RatioOutput;
                    break;
                case RatioType.Revolution:
                    result = RatioInput / RatioOutput;
                    break;
                case RatioType.Tooth:
                    result = RatioOutput / RatioInput;
                    break;
                default:
                    result = double.NaN;
                    return false;
            }
            return true;
        }
        #endregion
    }
}
