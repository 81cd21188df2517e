/*
 * Lists the servo motor rating fields, which add torque per amp, Ke and a thermal time constant
 * and drop the induction set's rated frequency and power factor.
 */
namespace RENLEZA.Aoi.Fields.MotorSetupTab
{
    internal enum MotorServoField
    {
        RatedCurrent,
        RatedSpeed,
        RatedVoltage,
        TorquePerAmpRfcs,
        Ke,
        MotorThermalTimeConstant1,
        NumberOfMotorPoles,
    }
}
