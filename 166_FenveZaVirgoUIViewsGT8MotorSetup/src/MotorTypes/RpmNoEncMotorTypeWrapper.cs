/*
 * Supplies the encoderless RPM motor type to the motor setup and builds its custom RPMNoEncMotor.
 * Besides the rated values, inductances and current-loop gains from the motor map, the motor takes
 * its switching frequency, over-current trip level and voltage headroom from the main view model,
 * so both view models must hold loaded parameters before CreateCustomMotor is called.
 */
namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes
{
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels;
    using System;

    public class RpmNoEncMotorTypeWrapper : MotorTypeWrapper
    {
        public override MotorType MotorType
        {
            get { return MotorType.RPMNoEnc; }
        }

        public override string Title
        {
            get { return Strings.MotorTypes.RpmNoEncLabel; }
        }

        public override string MotorsTitle
        {
            get { return Strings.MotorTypes.RpmNoEncMotorsTitle; }
        }

        public override IMotor CreateCustomMotor(MotorMapViewModel motorMap, MotorSetupViewModel mainViewModel)
        {
            // Fallback kept when the caption cannot be converted to an integer, since any
            // conversion exception below is swallowed.
            var switchingFrequency = 2;
            try
            {
                switchingFrequency = Convert.ToInt32(mainViewModel.MaxSwitchingFrequencyParameter.MnemonicCaption);
            }
            catch (Exception)
            {
            }

            var overCurrentTripLevel = mainViewModel.OverCurrentTripLevelParameter.Value.AsInt;
            // A Raw-typed trip level is rescaled as (raw + 1) * 10, so a raw 9 becomes 100; other
            // types are used as read.
            if (mainViewModel.OverCurrentTripLevelParameter.Type.Equals(ParameterType.Raw))
            {
                overCurrentTripLevel = (overCurrentTripLevel + 1) * 10;
            }

            // Poles is the motor map pole value doubled, as for the other motor types.
            return new RPMNoEncMotor(false)
            {
                CurrentNominal = motorMap.RatedCurrentParameter.Value.AsDecimal,
                Speed = motorMap.RatedSpeedParameter.Value.AsDecimal,
                Voltage = motorMap.RatedVoltageParameter.Value.AsInt,
                Poles = motorMap.NumberOfMotorPolesParameter.Value.AsInt * 2,
                StatorResistance = motorMap.StatorResistanceParameter.Value.AsDecimal,
                SwitchingFrequency = switchingFrequency,
                Ld = motorMap.LdParameter.Value.AsDecimal,
                NoLoadLq = motorMap.NoLoadLqParameter.Value.AsDecimal,
                LqDefinedIq = motorMap.LqAtIqTestCurrentParameter.Value.AsDecimal,
                LqDefinedId = motorMap.LqAtIdTestCurrentParameter.Value.AsDecimal,
                CurrLoopKp = motorMap.CurrentControllerKpParameter.Value.AsDecimal,
                CurrLoopKi = motorMap.CurrentControllerKiParameter.Value.AsDecimal,
                PctOverCurrTrip = overCurrentTripLevel,
                VoltHeadroom = mainViewModel.VoltageHeadroomParameter.Value.AsInt,
                Series = SR.Custom
            };
        }

        public override string GenerateDefaultModelName(MotorMapViewModel motorMap)
        {
            // Same naming rule as the other wrappers: rated speed 1550 truncates to 15, giving
            // "150" after the zero suffix.
            return SR.Custom + ((motorMap.RatedSpeedParameter.Value.AsInt / 100).ToString("D2") + "0");
        }
    }
}
