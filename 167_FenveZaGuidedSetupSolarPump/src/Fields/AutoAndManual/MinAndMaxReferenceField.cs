/*
 * Keys for the reference clamps and the first accel and decel rates, numbered 0 to 3.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum MinAndMaxReferenceField
    {
        MaxReferenceClamp,
        MinReferenceClamp,
        AccelRate1,
        DecelRate1
    }
}
