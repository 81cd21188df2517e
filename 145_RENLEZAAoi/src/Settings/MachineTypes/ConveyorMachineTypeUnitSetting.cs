/*
 * Holds a conveyor drive's unit settings. The constructor assigns the device setting keys for
 * circumference, ratio input and output, ratio type and measurement unit, then restores each
 * value: 1 is the numeric default, and millimetre is the default unit, chosen from
 * GetMeasurementUnits(false, true). Callers then read the circumference per revolution in another
 * unit, and the drive ratio.
 */
using FenveZa.Connect.Extensions;

using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Units;

namespace RENLEZA.Aoi.Settings.MachineTypes
{
    public sealed class ConveyorMachineTypeUnitSetting : MachineTypeUnitSettingBase, IConveyorMachineTypeUnitSetting
    {
        private readonly IUnitsHelper _unitsHelper;

        #region CTor
        public ConveyorMachineTypeUnitSetting(
            ISettingsProvider settingsProvider,
            IDataRepository dataRepository,
            IUnitsHelper unitsHelper) :
            base(settingsProvider, dataRepository)
        {
            _unitsHelper = unitsHelper;

            CircumferenceSettingName = DeviceSettingNames.ConveyorMachineTypeCircumference;
            RatioInputSettingName = DeviceSettingNames.ConveyorMachineTypeRatioInput;
            RatioOutputSettingName = DeviceSettingNames.ConveyorMachineTypeRatioOutput;
            RatioTypeSelectedSettingName = DeviceSettingNames.ConveyorMachineTypeRatioType;
            UnitTypeSelectedSettingName = DeviceSettingNames.ConveyorMachineTypeSelectedMeasurementUnit;

            RestoreInput(1);
            RestoreOutput(1);
            RestoreCircumference(1);
            RestoreRatioType();
            RestoreUnitType(() => dataRepository.GetMeasurementUnits(false, true), UnitType.Millimetre);
        }
        #endregion

        #region IConveyorMachineTypeUnitSetting Members
        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            // Converts the stored circumference from the selected unit into toUnitType, so the
            // distance per revolution follows whichever unit the user picked. This method never
            // returns false.
            result = _unitsHelper.Convert((double)Circumference, UnitTypeSelected.Item, toUnitType);
            return true;
        }

        public bool TryGetRatio(out double result)
        {
            // Speed and Revolution both give input over output, so input 6 and output 3 give 2.
            // Tooth inverts this to output over input. Any other ratio type sets the result to NaN
            // and returns false.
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
