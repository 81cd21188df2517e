/*
 * Names the phase 1 cleaning settings: preset reference 5, accel and decel rate 2, and phase time.
 */
namespace RENLEZA.Aoi.Fields.F600.Cleaning
{
    public enum CleaningProfileFieldPhase1
    {
        PresetReference5,
        AccelRate2,
        DecelRate2,
        CmdqCleanPhase1Time
    }
}
