/*
 * Supplies the RPM motor type to the motor setup: its enum value and captions, a custom RPMMotor
 * built from the rated values in the motor map, and a default model name derived from rated speed.
 */
namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes
{
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels;

    public class RpmMotorTypeWrapper : MotorTypeWrapper
    {
        public override MotorType MotorType
        {
            get { return MotorType.RPM; }
        }

        public override string Title
        {
            get { return Strings.MotorTypes.RpmLabel; }
        }

        public override string MotorsTitle
        {
            get { return Strings.MotorTypes.RpmMotorsTitle; }
        }

        public override IMotor CreateCustomMotor(MotorMapViewModel motorMap, MotorSetupViewModel mainViewModel)
        {
            // The stored pole count is twice the motor map's pole parameter, so a value of 4 gives
            // Poles = 8.
            return new RPMMotor(false)
            {
                CurrentNominal = motorMap.RatedCurrentParameter.Value.AsDecimal,
                Speed = motorMap.RatedSpeedParameter.Value.AsDecimal,
                Voltage = motorMap.RatedVoltageParameter.Value.AsInt,
                Poles = motorMap.NumberOfMotorPolesParameter.Value.AsInt * 2,
                Series = SR.Custom
            };
        }

        public override string GenerateDefaultModelName(MotorMapViewModel motorMap)
        {
            // Integer division drops the last two digits and D2 pads to two places: 3000 rpm gives
            // 30, then "300" after the zero suffix; 500 gives "050".
            return SR.Custom + ((motorMap.RatedSpeedParameter.Value.AsInt / 100).ToString("D2") + "0");
        }
    }
}
