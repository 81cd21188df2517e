/*
 * Names the phase 3 cleaning settings: preset reference 7, accel and decel rate 4, and phase time.
 */
namespace RENLEZA.Aoi.Fields.F600.Cleaning
{
    public enum CleaningProfileFieldPhase3
    {
        PresetReference7,
        AccelRate4,
        DecelRate4,
        CmdqCleanPhase3Time
    }
}
