/*
 * Holds the ball screw linear slide's unit settings: turn pitch, ratio input, output and type, and
 * the measurement unit. The constructor points the shared base at this machine type's setting
 * names and restores each value. The two Try methods then derive units per revolution and the
 * ratio from those values.
 */
using FenveZa.Connect.Extensions;

using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Units;

namespace RENLEZA.Aoi.Settings.MachineTypes
{
    public sealed class BallScrewLinearSlideMachineTypeUnitSetting : MachineTypeUnitSettingBase, IBallScrewLinearSlideMachineTypeUnitSetting
    {
        private readonly IUnitsHelper _unitsHelper;

        #region CTor
        public BallScrewLinearSlideMachineTypeUnitSetting(
            ISettingsProvider settingsProvider,
            IDataRepository dataRepository,
            IUnitsHelper unitsHelper) :
            base(settingsProvider, dataRepository)
        {
            _unitsHelper = unitsHelper;

            TurnPitchSettingName = DeviceSettingNames.BallScrewLinearSlideMachineTypeTurnPitch;
            RatioInputSettingName = DeviceSettingNames.BallScrewLinearSlideMachineTypeRatioInput;
            RatioOutputSettingName = DeviceSettingNames.BallScrewLinearSlideMachineTypeRatioOutput;
            RatioTypeSelectedSettingName = DeviceSettingNames.BallScrewLinearSlideMachineTypeRatioType;
            UnitTypeSelectedSettingName = DeviceSettingNames.BallScrewLinearSlideMachineTypeSelectedMeasurementUnit;

            // The setting names are assigned above, before these calls. The value 1 is passed for
            // pitch, input and output, and Millimetre for the unit type.
            RestoreTurnPitch(1);
            RestoreInput(1);
            RestoreOutput(1);
            RestoreRatioType();
            RestoreUnitType(() => dataRepository.GetMeasurementUnits(false, true), UnitType.Millimetre);
        }
        #endregion

        #region Implementation of IBallScrewLinearSlideMachineTypeUnitSetting

        /// <summary>
        /// Converts the pitch from the selected unit to toUnitType and returns true in every case.
        /// </summary>
        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            result = _unitsHelper.Convert(TurnPitch, UnitTypeSelected.Item, toUnitType);
            return true;
        }

        /// <summary>
        /// Speed and Revolution divide input by output, while Tooth divides output by input. For
        /// example, input 6 and output 3 give 2 for Speed, and input 3 and output 6 give 2 for
        /// Tooth. Any other ratio type yields NaN and false.
        /// </summary>
        public bool TryGetRatio(out double result)
        {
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
