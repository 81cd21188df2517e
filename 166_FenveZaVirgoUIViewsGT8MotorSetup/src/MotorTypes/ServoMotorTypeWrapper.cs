/*
 * Supplies the servo motor type to the motor setup and builds a custom ServoMotor from the motor
 * map's rated values, torque constant, first thermal time constant, stator resistance and Ld, with
 * a default model name taken from rated speed.
 */
namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes
{
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels;

    public class ServoMotorTypeWrapper : MotorTypeWrapper
    {
        public override MotorType MotorType
        {
            get { return MotorType.Servo; }
        }

        public override string Title
        {
            get { return Strings.MotorTypes.ServoLabel; }
        }

        public override string MotorsTitle
        {
            get { return Strings.MotorTypes.ServoMotorsTitle; }
        }

        public override IMotor CreateCustomMotor(MotorMapViewModel motorMap, MotorSetupViewModel mainViewModel)
        {
            // The main view model is not read here; only the motor map supplies values, and Poles
            // is the pole parameter doubled (3 gives 6).
            return new ServoMotor(false)
            {
                CurrentNominal = motorMap.RatedCurrentParameter.Value.AsDecimal,
                Speed = motorMap.RatedSpeedParameter.Value.AsDecimal,
                Voltage = motorMap.RatedVoltageParameter.Value.AsInt,
                Poles = motorMap.NumberOfMotorPolesParameter.Value.AsInt * 2,
                Kt = motorMap.KtParameter.Value.AsDecimal,
                ThermalTC = motorMap.MotorThermalTimeConstant1Parameter.Value.AsDecimal,
                StatorResistance = motorMap.StatorResistanceParameter.Value.AsDecimal,
                Ld = motorMap.LdParameter.Value.AsDecimal,
                Series = SR.Custom
            };
        }

        public override string GenerateDefaultModelName(MotorMapViewModel motorMap)
        {
            // Speeds below 1000 are zero-padded, so 800 gives "08" and then "080".
            return SR.Custom + ((motorMap.RatedSpeedParameter.Value.AsInt / 100).ToString("D2") + "0");
        }
    }
}
