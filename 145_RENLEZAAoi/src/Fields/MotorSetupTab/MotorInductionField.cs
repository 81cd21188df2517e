/*
 * Lists the induction motor rating fields, from rated frequency to pole count, for use inside this
 * assembly only.
 */
namespace RENLEZA.Aoi.Fields.MotorSetupTab
{
    internal enum MotorInductionField
    {
        RatedFrequency,
        RatedCurrent,
        RatedSpeed,
        RatedVoltage,
        RatedPowerFactor,
        NumberOfMotorPoles,
    }
}
