/*
 * Names the cleaning phase 2 fields, each index one above its phase 1 counterpart.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cleaning
{
    public enum CleaningProfileFieldPhase2
    {
        PresetReference6,
        AccelRate3,
        DecelRate3,
        CmdqCleanPhase2Time,
    }
}
