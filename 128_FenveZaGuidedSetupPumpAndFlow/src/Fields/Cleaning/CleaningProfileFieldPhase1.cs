/*
 * Names the cleaning phase 1 fields: PresetReference5, AccelRate2, DecelRate2 and the phase time.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cleaning
{
    public enum CleaningProfileFieldPhase1
    {
        PresetReference5,
        AccelRate2,
        DecelRate2,
        CmdqCleanPhase1Time,
    }

}
