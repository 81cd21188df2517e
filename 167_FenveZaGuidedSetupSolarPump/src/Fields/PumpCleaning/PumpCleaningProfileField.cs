/*
 * Cleaning profile keys: PresetReference6, the second accel and decel rates, and time at speed.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpCleaning
{
    public enum PumpCleaningProfileField
    {
        PresetReference6,
        AccelRate2,
        DecelRate2,
        CleaningTimeAtSpeed
    }
}
