/*
 * Names the phase 2 cleaning settings: preset reference 6, accel and decel rate 3, and phase time.
 */
namespace RENLEZA.Aoi.Fields.F600.Cleaning
{
    public enum CleaningProfileFieldPhase2
    {
        PresetReference6,
        AccelRate3,
        DecelRate3,
        CmdqCleanPhase2Time
    }
}
